/*
 * Indexes models by the name GetNPartName(nParts) gives them, dropping null names. A name shared
 * by two or more models goes only into the ambiguous set, so TryResolve returns null for it and
 * IsAmbiguous returns true. A unique name maps to its model.
 */
using WikiLinks.Common;
using WikiLinks.Models;

namespace WikiLinks.Resolvers
{
    internal class NPartDictionary
    {
        private readonly Dictionary<string, ItemViewModel> itemDic;
        private readonly HashSet<string> ambiguousList;

        public NPartDictionary(int nParts, IList<ItemViewModel> models)
        {
            NParts = nParts;
            var groups = models.Select(e => new { Name = e.GetNPartName(nParts), Model = e }).Where(e => e.Name != null).GroupBy(e => e.Name).ToList();
            this.ambiguousList = groups.Where(e => e.Count() >1).Select(e => e.Key).ToHashSet();
            this.itemDic = groups.Where(e => e.Count() == 1).ToDictionary(e => e.Key, e => e.First().Model);
        }

        public int NParts { get; }

        public bool IsAmbiguous(string typeName)
        {
            return this.ambiguousList.Contains(typeName);
        }

        public ItemViewModel TryResolve(string typeName)
        {
            this.itemDic.TryGetValue(typeName, out var itemViewModel);
            return itemViewModel;
        }
    }
}
