/*
 * Models tied to a campaign through a settable id string.
 */
namespace BelriNex.Models
{
    public interface ICampaignRelatedModel
    {
        string CampaignId { get; set; }
    }
}
