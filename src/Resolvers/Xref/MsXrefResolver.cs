using ServiceStack.Text;

namespace WikiLinks.Resolvers.Xref
{
    /// <summary>
    /// Looks up names in the public Microsoft Learn xref service to link framework types.
    /// The environment variable WIKILINKS_XREF_URL points it at another service.
    /// </summary>
    internal class MsXrefResolver
    {
        readonly HttpClient httpClient;
        readonly string serviceUrl = Environment.GetEnvironmentVariable("WIKILINKS_XREF_URL") ?? "https://learn.microsoft.com";

        public MsXrefResolver()
        {
            httpClient = new HttpClient();
        }
        public async Task<MsTypeMetadata> TryResolve(string uid)
        {
            // Names starting with "Emby" are never sent to the service.
            if (uid.StartsWith("Emby", StringComparison.Ordinal))
                return null;

            try
            {
                MsTypeMetadata[] result;
                await using (var stream = await httpClient.GetStreamAsync($"{serviceUrl}/api/xref/query?uid={Uri.EscapeDataString(uid)}"))
                {
                    result = JsonSerializer.DeserializeFromStream<MsTypeMetadata[]>(stream);
                }

                if (result?.Length > 0)
                {
                    // Only the first match is used when the service returns several.
                    return result[0];
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }

            return null;
        }
    }

    public class XrefResult
    {
        public MsTypeMetadata[] Root { get; set; }
    }
    public class MsTypeMetadata
    {
        /// <summary>
        /// Gets or sets the uid.
        /// </summary>
        public string uid { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Gets or sets the full name.
        /// </summary>
        public string fullName { get; set; }

        /// <summary>
        /// Gets or sets the href.
        /// </summary>
        public string href { get; set; }

        /// <summary>
        /// Gets or sets the schema type.
        /// </summary>
        public string schemaType { get; set; }

        /// <summary>
        /// Gets or sets the moniker group.
        /// </summary>
        public string monikerGroup { get; set; }

        /// <summary>
        /// Gets or sets the comment id.
        /// </summary>
        public string commentId { get; set; }

        /// <summary>
        /// Gets or sets the monikers.
        /// </summary>
        public string[] monikers { get; set; }

        /// <summary>
        /// Gets or sets the name with type.
        /// </summary>
        public string nameWithType { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// Gets or sets the summary.
        /// </summary>
        public string summary { get; set; }

        /// <summary>
        /// Gets or sets the tags.
        /// </summary>
        public string[] tags { get; set; }
    }
}
