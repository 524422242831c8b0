using System.Text;
using WikiLinks.Models;
using WikiLinks.Resolvers;

namespace WikiLinks.Processing
{
    /// <summary>
    /// Writes a page that lists, for each interface derived from a root interface, the classes
    /// implementing it, as @mentions that the linking step turns into links.
    /// </summary>
    internal class ServicesGenerator
    {
        private readonly TypeResolver typeResolver;

        public ServicesGenerator(string markdownFolder, TypeResolver typeResolver)
        {
            this.typeResolver = typeResolver;
        }

        /// <summary>
        /// The root interface of the page; the subclasses list features instead of services.
        /// </summary>
        protected virtual string InterfaceName => "IService";

        protected virtual void WriteHeader(StringBuilder sb)
        {
            sb.AppendLine();
            sb.AppendLine("Services are defined as interfaces derived from @IService and are implemented either by platform specific code or in a generic way which can work on multiple or all platforms.");
            sb.AppendLine();
            sb.AppendLine("This page is listing all service interfaces including their current implementations");
            sb.AppendLine();
        }

        /// <summary>
        /// Types are named by their uids, so that each mention resolves even where two types share
        /// a short name. Without a root interface in the models, the page holds the header alone.
        /// </summary>
        public async Task GenerateDocFile(string fileName)
        {
            var sb = new StringBuilder();
            this.WriteHeader(sb);

            var rootInterface = this.typeResolver.TryResolve(this.InterfaceName);
            if (rootInterface != null)
            {
                foreach (var derivedInterface in this.typeResolver.FindInterfaceInheritorsOf(rootInterface))
                {
                    sb.AppendLine($"## @{derivedInterface.Uid}");
                    sb.AppendLine();
                    foreach (var implementation in this.typeResolver.FindAllDescendantsOf(derivedInterface, MemberType.Class))
                    {
                        sb.AppendLine($"- @{implementation.Uid}");
                    }

                    sb.AppendLine();
                }
            }

            await File.WriteAllTextAsync(fileName, sb.ToString(), Encoding.UTF8).ConfigureAwait(false);
        }
    }
}
