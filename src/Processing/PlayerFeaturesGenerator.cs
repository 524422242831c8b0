/*
 * Gives the shared ServicesGenerator the details for player features: the interface name
 * "IPlayerFeature" and a short introductory text written ahead of the generated content.
 */
using System.Text;
using WikiLinks.Resolvers;

namespace WikiLinks.Processing
{
    class PlayerFeaturesGenerator : ServicesGenerator
    {
        public PlayerFeaturesGenerator(string markdownFolder, TypeResolver typeResolver) : base(markdownFolder, typeResolver)
        {
        }

        /// <summary>
        /// The name handed to the base class through this override.
        /// </summary>
        protected override string InterfaceName => "IPlayerFeature";

        /// <summary>
        /// Appends two paragraphs separated by blank lines.
        /// </summary>
        protected override void WriteHeader(StringBuilder sb)
        {
            sb.AppendLine();
            sb.AppendLine("The player features are defined in the @PlayerFeatures enum. The difference between The @NeedsImplementationAttribute on the enum member indicates the interface that needs to be implemented for a specific player feature.");
            sb.AppendLine();
            sb.AppendLine("This page is listing all player feature interfaces including their implementations in native players");
            sb.AppendLine();
        }
    }
}
