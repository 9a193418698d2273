/*
 * The tests expect Data to be saved as bio_data/OrgId/Type/IDCard.jpg with IDCard trimmed, so 7, 1
 * and " 3301 " give 7/1/3301.jpg.
 */
namespace VelraTro.Security.Model.Labor
{
    public class PushBioDataRequest
    {
        public int Pin { get; set; }

        public string IDCard { get; set; }

        public long CardId { get; set; }

        public long OrgId { get; set; }

        public int Type { get; set; }

        public byte[] Data { get; set; }

        public long SyncId { get; set; }
    }
}
