namespace Minerel.Model
{
    /// <summary>
    /// The body of the server's maintenance answer.
    /// </summary>
    public class MaintenanceResponse
    {
        public class Maintenance
        {
            public string message;
        }

        public Maintenance maintenance;
    }
}
