/*
 * Models identified by a settable string id, as VisitModel is.
 */
namespace BelriNex.Models
{
    public interface IModel
    {
        string Id { get; set; }
    }
}
