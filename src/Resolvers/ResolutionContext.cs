/*
 * Collects one file's mention outcomes as text; a non-empty SuccessfulReferences list is what
 * makes the processor rewrite that file.
 */
namespace WikiLinks.Resolvers
{
    internal class ResolutionContext
    {
        public List<string> UnresolvedReferences { get; } = new List<string>();
        public List<string> AmbiguousReferences { get; } = new List<string>();

        public List<string> SuccessfulReferences { get; } = new List<string>();

        public ResolutionContext(string fileName)
        {
            this.FileName = fileName;
        }
        public string FileName { get; }
    }
}
