/*
 * Gives the shared ServicesGenerator the details for application features: the interface name
 * "IFeature" and the introductory text written ahead of the generated content. The header explains
 * the two kinds of feature, those only reported as supported and those backed by an interface.
 * Type names in the text carry an "@" prefix.
 */
using System.Text;
using WikiLinks.Resolvers;

namespace WikiLinks.Processing
{
    class FeaturesGenerator : ServicesGenerator
    {
        /// <summary>
        /// Takes no state of its own: both arguments pass unchanged to ServicesGenerator.
        /// </summary>
        public FeaturesGenerator(string markdownFolder, TypeResolver typeResolver) : base(markdownFolder, typeResolver)
        {
        }

        protected override string InterfaceName => "IFeature";

        /// <summary>
        /// Appends the intro into the caller's builder, one line per call.
        /// </summary>
        protected override void WriteHeader(StringBuilder sb)
        {
            // The empty AppendLine calls give the blank lines that separate Markdown paragraphs
            // and list items.
            sb.AppendLine();
            sb.AppendLine("Two kinds of application features are currently handled:");
            sb.AppendLine();
            // Starts an ordered Markdown list whose items are followed by two-space indented
            // explanation lines.
            sb.AppendLine("1. Indication-Only Features");
            sb.AppendLine("  For those features, we (from the native side) are just indicating that it is supported via @JsAppHost.Supports which is finally answered by @IFeatureProvider.IsFeatureSupported.");
            sb.AppendLine();
            sb.AppendLine("2. Features with Native Implementation");
            sb.AppendLine("  There are interfaces (derived from @IFeature) defined for those features and the interfaces can be implemented either by platform specific code or in a generic way which can work on multiple or all platforms.");
            sb.AppendLine();
            sb.AppendLine("All features are defined in the @ApplicationFeatures enum. The difference between type 1 and type 2 features can be seen from the existence of a @NeedsImplementationAttribute, which also indicates the interface that needs to be implemented.");
            sb.AppendLine();
            sb.AppendLine("This page is listing the interfaces for type 2 features including their current implementations");
            sb.AppendLine();
        }
    }
}
