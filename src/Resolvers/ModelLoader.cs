/*
 * Builds the type list the resolvers search. Load reads each .yml file in the folder, keeps only
 * items whose Type is a type, and attaches each type's children as a dictionary keyed by name.
 * SaveAsJson and LoadFromJson store and restore that list.
 */
using ServiceStack.Text;


using WikiLinks.Common;
using WikiLinks.Models;

using YamlDotNet.Serialization;

namespace WikiLinks.Resolvers
{
    internal class ModelLoader
    {
        readonly string apiFolder;

        public ModelLoader(string apiFolder)
        {
            this.apiFolder = apiFolder;
            this.TypeReferences = new List<ItemViewModel>();
        }

        public List<ItemViewModel> TypeReferences { get; private set; }

        public void Load()
        {
            var apiDir = new DirectoryInfo(apiFolder);
            // Only the top folder is read; subfolders are not searched.
            foreach (var file in apiDir.GetFiles("*.yml"))
            {
                Console.WriteLine("Load: " + file.Name);
                using (var fileStream = file.OpenRead())
                using (var reader = new StreamReader(fileStream))
                {
                    var yaml = new DeserializerBuilder().IgnoreUnmatchedProperties().Build();
                    var model = yaml.Deserialize<RootObject>(reader);

                    // Uids are keyed within one file, so a duplicate Uid throws, and a child must
                    // be defined in the same file as its type.
                    var modelDic = model.Items.ToDictionary(e => e.Uid, e => e);
                    var modelsWithType = model.Items.Where(e => e.Type.HasValue && e.Type.Value.IsType()).ToList();

                    foreach (var modelWithType in modelsWithType)
                    {
                        if (modelWithType.Children?.Count > 0)
                        {
                            // Children are keyed by Name, which GetReplacement uses to find
                            // members; a duplicate child name throws.
                            modelWithType.ChildModels = modelWithType.Children.Select(e => modelDic[e]).ToDictionary(e => e.Name, e => e);
                        }
                    }

                    // Members are not added themselves; they are reached only through ChildModels.
                    TypeReferences.AddRange(modelsWithType);
                }
            }
        }


        public void SaveAsJson(string fileName)
        {
            using (var fileStream = File.Create(fileName))
            {
                JsonSerializer.SerializeToStream(TypeReferences, fileStream);
            }
        }

        public void LoadFromJson(string fileName)
        {
            using (var fileStream = File.OpenRead(fileName))
            {
                // Replaces the list outright rather than adding to it.
                TypeReferences = JsonSerializer.DeserializeFromStream<List<ItemViewModel>>(fileStream);
            }
        }
    }
}
