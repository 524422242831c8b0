/*
 * Command-line entry point. It loads API models from YAML or from a JSON cache, generates three
 * markdown pages, links "@" mentions in every markdown file of the target folder and prints a
 * report for each file. Passing "fromcache" in place of the model folder reads cache.json instead.
 * Passing "tocache" in place of the markdown folder writes that cache and stops. Any exception is
 * caught and printed with its full details.
 */
using WikiLinks.Processing;
using WikiLinks.Resolvers;

namespace WikiLinks
{
    class Program
    {
        static async Task Main(string[] args)
        {
            try
            {
                if (args.Length != 2)
                {
                    Console.WriteLine("Usage: <program> <ModelFolderPath> <MarkdownFolderPath>");
                    return;
                }

                var modelFolderPath = args[0];
                var markdownFolderPath = args[1];
                var modelLoader = new ModelLoader(modelFolderPath);

                // cache.json is resolved against the current working directory, and the folder
                // existence check is skipped in this mode.
                if (modelFolderPath == "fromcache")
                {
                    modelLoader.LoadFromJson("cache.json");
                } 
                else
                {
                    if(!Directory.Exists(modelFolderPath))
                    {
                        Console.WriteLine("The model folder path '" + modelFolderPath +"' does not exist.");
                        return;
                    }
                    modelLoader.Load();
                }

                // Saving happens after loading, so "fromcache tocache" just rewrites the cache.
                if (markdownFolderPath == "tocache")
                {
                    modelLoader.SaveAsJson("cache.json");
                    return;
                }

                if (!Directory.Exists(markdownFolderPath))
                {
                    Console.WriteLine("The markdown folder path '" + markdownFolderPath + "' does not exist.");
                    return;
                }

                // One resolver, with its lazily built lookup tables, is shared by the generators
                // and the processor.
                var resolver = new TypeResolver(modelLoader.TypeReferences);

                var servicesFile = Path.Combine(markdownFolderPath, "Services.md");
                var servicesGenerator = new ServicesGenerator(markdownFolderPath, resolver);
                await servicesGenerator.GenerateDocFile(servicesFile);

                var featuresFile = Path.Combine(markdownFolderPath, "Features.md");
                var featuresGenerator = new FeaturesGenerator(markdownFolderPath, resolver);
                await featuresGenerator.GenerateDocFile(featuresFile);

                var playerFeaturesFile = Path.Combine(markdownFolderPath, "Player-Features.md");
                var playerFeaturesGenerator = new PlayerFeaturesGenerator(markdownFolderPath, resolver);
                await playerFeaturesGenerator.GenerateDocFile(playerFeaturesFile);

                // Runs after the generators, so any markdown file they leave under this folder is
                // scanned too.
                var markdownProcessor = new MarkdownProcessor(markdownFolderPath, resolver);
                var issues = await markdownProcessor.ProcessFiles().ConfigureAwait(false);

                // Every processed file is listed, even one with no entries.
                foreach (var resolutionContext in issues)
                {
                    Console.WriteLine(resolutionContext.FileName);
                    resolutionContext.AmbiguousReferences.ForEach(e => Console.WriteLine("  Ambiguous Reference:  " + e));
                    resolutionContext.UnresolvedReferences.ForEach(e => Console.WriteLine("  Unresolved Reference: " + e));
                    resolutionContext.SuccessfulReferences.ForEach(e => Console.WriteLine("  Replaced: " + e));
                    Console.WriteLine();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred: " + ex.Message);
                Console.WriteLine(ex.ToString());
            }
        }
    }
}
