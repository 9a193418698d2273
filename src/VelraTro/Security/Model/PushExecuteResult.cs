/*
 * The execution result written for a pushed item. The tests expect Id to equal the item's SyncId,
 * SyncLogId to match its request result, and Status to be Success or Failure once final.
 */
namespace VelraTro.Security.Model
{
    public class PushExecuteResult
    {
        public long Id { get; set; }

        public long SyncLogId { get; set; }

        public long ItemId { get; set; }

        public string ItemOutId { get; set; }

        public int ItemType { get; set; }

        public string ProviderName { get; set; }

        public string Code { get; set; }

        public string Message { get; set; }

        public bool IsSuccessful { get; set; }

        public ExecuteResultStatus Status { get; set; }
    }
}
