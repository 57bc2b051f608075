/*
 * Declares a cell view model identical to the base cell, under its own type.
 */
namespace BelriNex.ViewModels.Elements
{
    public class PersonCellViewModel : BaseCellViewModel
    {
    }
}
