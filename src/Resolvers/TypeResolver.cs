/*
 * Answers name lookups and inheritance queries over the loaded type models. A name lookup picks an
 * NPartDictionary by the name's part count, building that dictionary on first use and caching it.
 * The Find methods scan the whole list on every call.
 */
using System.Collections.Immutable;
using WikiLinks.Common;
using WikiLinks.Models;

namespace WikiLinks.Resolvers
{
    internal class TypeResolver
    {
        /// <summary>
        /// Keyed by part count and filled lazily by GetNPartDictionary.
        /// </summary>
        private readonly Dictionary<int, NPartDictionary> npartDicts = new Dictionary<int, NPartDictionary>();
        /// <summary>
        /// The list is kept as given, and each cached dictionary reflects it as it was when that
        /// dictionary was built.
        /// </summary>
        private readonly IList<ItemViewModel> models;

        public TypeResolver(IList<ItemViewModel> models)
        {
            this.models = models;
        }

        public bool IsAmbiguous(string typeName)
        {
            var npartDictionary = this.GetNPartDictionary(typeName);
            return npartDictionary.IsAmbiguous(typeName);
        }

        public ItemViewModel TryResolve(string typeName)
        {
            var npartDictionary = this.GetNPartDictionary(typeName);
            return npartDictionary.TryResolve(typeName);
        }

        public IEnumerable<ItemViewModel> FindInterfaceInheritorsOf(ItemViewModel model)
        {
            // Matches on model.Name in SyntaxInheritance rather than on the Uid, and keeps only
            // interfaces.
            return this.models.Where(e => e.SyntaxInheritance != null && e.SyntaxInheritance.Contains(model.Name))
                .Where(e =>e.Type == MemberType.Interface);
        }
        public IEnumerable<ItemViewModel> FindInheritorsOf(ItemViewModel model, MemberType? memberType = null)
        {
            return this.models.Where(e => e.Inheritance != null && e.Inheritance.Contains(model.Uid))
                .Where(e => !memberType.HasValue || e.Type == memberType);
        }

        public IEnumerable<ItemViewModel> FindDescendantsOf(ItemViewModel model, MemberType? memberType =null)
        {
            return this.models.Where(e => e.Implements != null && e.Implements.Contains(model.Uid))
                .Where(e => !memberType.HasValue || e.Type == memberType);
        }

        public IEnumerable<ItemViewModel> FindAllDescendantsOf(ItemViewModel model, MemberType? memberType = null)
        {
            // The memberType filter applies only to direct matches; the recursive call passes
            // none, so deeper levels are unfiltered. Each match yields its own descendants first,
            // then itself.
            return this.models.Where(e => e.Implements != null && e.Implements.Contains(model.Uid))
                .Where(e => !memberType.HasValue || e.Type == memberType)
                .SelectMany(e => FindAllDescendantsOf(e).Concat(new[] { e}));
        }

        private NPartDictionary GetNPartDictionary(string name)
        {
            // GetPartCount chooses the dictionary, so a name is looked up only among models named
            // with that same part count.
            var partCount = name.GetPartCount();
            return GetNPartDictionary(partCount);
        }


        private NPartDictionary GetNPartDictionary(int nparts)
        {
            if(!this.npartDicts.ContainsKey(nparts))
            {
                var npartDictionary = new NPartDictionary(nparts, models);
                this.npartDicts.Add(nparts, npartDictionary);
            }

            return this.npartDicts[nparts];
        }
    }
}
