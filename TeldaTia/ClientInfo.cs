using System.Collections.Generic;

namespace TeldaTia
{
    /// <summary>
    /// Version information: the installed one, or the one read from the server's version.json.
    /// </summary>
    public class ClientInfo
    {
        public string Version { get; set; }

        public List<string> UpdateUrls { get; set; }
    }
}
