using WikiLinks.Models;

namespace WikiLinks.Common
{
    internal static class Extensions
    {
        public static string JoinString(this IEnumerable<string> values, string separator)
        {
            return string.Join(separator, values);
        }

        /// <summary>
        /// The number of dot-separated parts, e.g. 2 for "Foo.Bar".
        /// </summary>
        public static int GetPartCount(this string name)
        {
            return name.Split('.').Length;
        }

        /// <summary>
        /// The last N dot-separated parts, e.g. "Foo.Bar" for ("Ns.Foo.Bar", 2); null when the
        /// name has fewer parts.
        /// </summary>
        public static string GetNPartName(this string name, int nParts)
        {
            var parts = name.Split('.');
            return parts.Length < nParts ? null : parts[^nParts..].JoinString(".");
        }

        public static bool IsType(this MemberType memberType)
        {
            return memberType is MemberType.Class or MemberType.Interface or MemberType.Struct or MemberType.Enum or MemberType.Delegate;
        }

        /// <summary>
        /// Links the declaring line in the repository; StartLine counts from 0, lines in the link
        /// from 1.
        /// </summary>
        public static string GetSourceUrl(this SourceDetail source)
        {
            return $"{source.Remote.Repo}/blob/{source.Remote.Branch}/{source.Remote.Path}#L{source.StartLine + 1}";
        }
    }
}
