using YamlDotNet.Serialization;

namespace WikiLinks.Models
{
    /// <summary>
    /// Where an item is declared; StartLine counts from 0.
    /// </summary>
    public class SourceDetail
    {
        [YamlMember(Alias = "remote")]
        public RemoteDetail Remote { get; set; }

        [YamlMember(Alias = "startLine")]
        public int StartLine { get; set; }
    }

    /// <summary>
    /// The repository that holds the source file, and the file's path within it.
    /// </summary>
    public class RemoteDetail
    {
        [YamlMember(Alias = "repo")]
        public string Repo { get; set; }

        [YamlMember(Alias = "branch")]
        public string Branch { get; set; }

        [YamlMember(Alias = "path")]
        public string Path { get; set; }
    }
}
