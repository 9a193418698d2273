namespace VelraTro.CAP.Models
{
    /// <summary>
    /// A message route on another service, "service.name", such as "Labor.PushWorker".
    /// </summary>
    public class Target
    {
        private Target(string route)
        {
            Route = route;
        }

        public string Route { get; }

        public static Target Create(string service, string name)
        {
            return new Target($"{service}.{name}");
        }
    }
}
