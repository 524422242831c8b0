/*
 * The tests run the program's entry point in-process, as a user would, and check both the markdown
 * files it rewrites and the report it prints. Each test writes its pages into a temporary folder
 * of its own, which Dispose deletes afterwards. The console and the working directory belong to
 * the whole process, so Run puts the console back in a finally block and the cache test does the
 * same for the working directory. Framework links depend on an xref service answering at the URL
 * set in the constructor.
 */
using Xunit;

// The runs share the console and the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WikiLinks.Tests
{
    /// <summary>
    /// Runs the program as a user does, on the YAML models in Models/ and a markdown folder of
    /// each test's own.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        const string Source = "https://example.org/demo/blob/main/src/";
        /// <summary>
        /// The last mention follows a letter with no space between, so it must stay plain text.
        /// </summary>
        const string Guide = "See @IAudioService, its @IAudioService.Volume and @IAudioService.Play.\nNo mention in me@IAudioService.";
        /// <summary>
        /// Each href has GetSourceUrl's form, ending in one past StartLine, and the Play mention is
        /// shown with its parameter type.
        /// </summary>
        const string LinkedGuide = $"See <a href=\"{Source}IAudioService.cs#L5\">IAudioService</a>, its <a href=\"{Source}IAudioService.cs#L7\">IAudioService.Volume</a> and <a href=\"{Source}IAudioService.cs#L9\">IAudioService.Play(String)</a>.\nNo mention in me@IAudioService.";

        /// <summary>
        /// Anchored to the test assembly's folder rather than the working directory, which the
        /// cache test moves.
        /// </summary>
        static readonly string ModelFolder = Path.Combine(AppContext.BaseDirectory, "Models");
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh folder.
        /// </summary>
        readonly string markdownFolder = Directory.CreateTempSubdirectory("wikilinks").FullName;

        public ProgramTests()
        {
            // The xref service's stand-in, which the README's test command starts.
            Environment.SetEnvironmentVariable("WIKILINKS_XREF_URL", "http://127.0.0.1:5099");
        }

        public void Dispose()
        {
            Directory.Delete(markdownFolder, true);
        }

        [Fact]
        public void Links_types_members_and_overloads_in_place()
        {
            var page = WritePage("Guide.md", Guide);

            var output = Run(ModelFolder, markdownFolder);

            Assert.Equal(LinkedGuide, File.ReadAllText(page));
            // The report gives the file name, then one indented line for each replacement.
            Assert.Contains($"Guide.md\n  Replaced: IAudioService => {Source}IAudioService.cs#L5\n  Replaced: IAudioService.Volume => {Source}IAudioService.cs#L7\n", output);
        }

        [Fact]
        public void Reports_a_short_name_of_two_types_as_ambiguous_and_leaves_the_file_untouched()
        {
            var page = WritePage("Players.md", "Both have a @Player.");
            // An old timestamp shows whether the program wrote the file at all, since any write
            // would move it.
            var written = new DateTime(2020, 1, 1);
            File.SetLastWriteTime(page, written);

            var output = Run(ModelFolder, markdownFolder);

            Assert.Contains("Players.md\n  Ambiguous Reference:  @Player\n\n", output);
            Assert.Equal(written, File.GetLastWriteTime(page));
        }

        [Fact]
        public void Links_framework_types_through_the_xref_service()
        {
            // Pages in subfolders are processed too.
            Directory.CreateDirectory(Path.Combine(markdownFolder, "sub"));
            var page = WritePage("sub/Framework.md", "Use @System.IDisposable, not @NoSuchType.");

            var output = Run(ModelFolder, markdownFolder);

            Assert.Equal("Use <a href=\"https://learn.microsoft.com/dotnet/api/system.idisposable\">System.IDisposable</a>, not @NoSuchType.", File.ReadAllText(page));
            // The unknown name is reported and left unchanged in the text.
            Assert.Contains("Framework.md\n  Unresolved Reference: @NoSuchType\n  Replaced: System.IDisposable => https://learn.microsoft.com/dotnet/api/system.idisposable\n", output);
        }

        [Fact]
        public void Writes_the_pages_listing_interfaces_with_their_implementations()
        {
            var output = Run(ModelFolder, markdownFolder);

            var services = ReadPage("Services.md");
            // The generated page names types by uid, and the linking step turns those mentions
            // into short link texts.
            Assert.Contains($"## <a href=\"{Source}IAudioService.cs#L5\">IAudioService</a>\n\n- <a href=\"{Source}Audio/Player.cs#L11\">Player</a>\n", services);
            Assert.Contains($"## <a href=\"{Source}IVideoService.cs#L4\">IVideoService</a>\n\n- <a href=\"{Source}Video/Player.cs#L13\">Player</a>\n", services);
            Assert.Contains($"Services.md\n  Replaced: IService => {Source}IService.cs#L3\n", output);

            // No IFeature in the models: the header alone.
            var features = ReadPage("Features.md");
            // With no root interface in the models, this page holds the header alone.
            Assert.StartsWith("\nTwo kinds of application features", features);
            Assert.EndsWith("including their current implementations\n\n", features);
        }

        [Fact]
        public void Links_the_same_from_the_cache()
        {
            var page = WritePage("Guide.md", Guide);
            var workingDirectory = Directory.GetCurrentDirectory();
            // Both runs pass relative paths, which resolve against the markdown folder from here
            // on.
            Directory.SetCurrentDirectory(markdownFolder);
            string output;
            try
            {
                // "tocache" stands where the markdown folder goes, so Guide.md at the top of the
                // folder must still be unlinked afterwards.
                Run(ModelFolder, "tocache");
                Assert.Equal(Guide, File.ReadAllText(page));
                // "fromcache" stands where the model folder goes, and the linked result must match
                // the run from the YAML models.
                output = Run("fromcache", markdownFolder);
            }
            finally
            {
                Directory.SetCurrentDirectory(workingDirectory);
            }

            Assert.Equal(LinkedGuide, File.ReadAllText(page));
            Assert.Contains($"- <a href=\"{Source}Video/Player.cs#L13\">Player</a>", ReadPage("Services.md"));
        }

        [Fact]
        public void Checks_its_arguments()
        {
            // With one argument the program prints only its usage line.
            Assert.Equal("Usage: <program> <ModelFolderPath> <MarkdownFolderPath>\n", Run(ModelFolder));
            Assert.Equal("The model folder path 'missing' does not exist.\n", Run("missing", markdownFolder));
        }

        private static string Run(params string[] args)
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // The arguments are wrapped in an object array so that Invoke passes them as
                // Main's single string[] parameter.
                typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }

            // Line endings are normalized so the expected strings can use "\n" on any platform.
            return output.ToString().ReplaceLineEndings("\n");
        }

        private string WritePage(string name, string content)
        {
            var path = Path.Combine(markdownFolder, name);
            File.WriteAllText(path, content);
            return path;
        }

        private string ReadPage(string name)
        {
            return File.ReadAllText(Path.Combine(markdownFolder, name)).ReplaceLineEndings("\n");
        }
    }
}
