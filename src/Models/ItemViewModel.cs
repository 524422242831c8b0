using System.Text.RegularExpressions;
using WikiLinks.Common;
using YamlDotNet.Serialization;

namespace WikiLinks.Models
{
    /// <summary>
    /// One item of an API metadata YAML file: a namespace, a type or a member.
    /// </summary>
    public class ItemViewModel
    {
        [YamlMember(Alias = "uid")]
        public string Uid { get; set; }

        [YamlMember(Alias = "name")]
        public string Name { get; set; }

        /// <summary>
        /// The parent's uid.
        /// </summary>
        [YamlMember(Alias = "parent")]
        public string Parent { get; set; }

        /// <summary>
        /// The children's uids.
        /// </summary>
        [YamlMember(Alias = "children")]
        public List<string> Children { get; set; }

        [YamlMember(Alias = "type")]
        public MemberType? Type { get; set; }

        [YamlMember(Alias = "source")]
        public SourceDetail Source { get; set; }

        [YamlMember(Alias = "syntax")]
        public SyntaxDetail Syntax { get; set; }

        /// <summary>
        /// The uids of the base types.
        /// </summary>
        [YamlMember(Alias = "inheritance")]
        public List<string> Inheritance { get; set; }

        /// <summary>
        /// The uids of the implemented interfaces.
        /// </summary>
        [YamlMember(Alias = "implements")]
        public List<string> Implements { get; set; }

        /// <summary>
        /// The children keyed by Name; filled by ModelLoader, not read from the YAML.
        /// </summary>
        [YamlIgnore]
        public Dictionary<string, ItemViewModel> ChildModels { get; set; }

        /// <summary>
        /// The base names after ':' in the declaration, e.g. IFeature and IDisposable for
        /// "public interface IAudioFeature : IFeature, IDisposable"; null when it names none.
        /// </summary>
        [YamlIgnore]
        public List<string> SyntaxInheritance
        {
            get
            {
                // Constraints after "where" are left out, and commas inside <...> don't split.
                var declaration = Syntax?.Content?.Split('\n').Last().Split(" where ")[0];
                var colonIndex = declaration?.IndexOf(" : ") ?? -1;
                if (colonIndex < 0)
                {
                    return null;
                }

                return Regex.Split(declaration[(colonIndex + 3)..], ",(?![^<]*>)").Select(e => e.Trim()).ToList();
            }
        }

        public string GetNPartName(int nParts)
        {
            return Uid.GetNPartName(nParts);
        }
    }

    public class SyntaxDetail
    {
        [YamlMember(Alias = "content")]
        public string Content { get; set; }
    }
}
