using YamlDotNet.Serialization;

namespace WikiLinks.Models
{
    /// <summary>
    /// One API metadata YAML file: the items it declares, a type and its members.
    /// </summary>
    public class RootObject
    {
        [YamlMember(Alias = "items")]
        public List<ItemViewModel> Items { get; set; }
    }
}
