/*
 * Rewrites markdown files in place, turning "@Name" mentions into HTML links. ProcessFiles walks
 * every .md file under the folder and passes each text, with a fresh ResolutionContext, to
 * ProcessFileContent. ProcessFileContent scans for mentions and asks GetReplacement for each one.
 * GetReplacement tries the loaded models through the TypeResolver, first as a whole name and then
 * as a type plus member, and tries the external xref lookup only after that; it records every
 * outcome in the context. A file is written back only when at least one mention became a link, and
 * all contexts are returned for reporting.
 */
using System.Text;

using WikiLinks.Common;
using WikiLinks.Models;
using WikiLinks.Resolvers;
using WikiLinks.Resolvers.Xref;

namespace WikiLinks.Processing
{
    internal class MarkdownProcessor
    {
        private readonly string markdownFolder;
        private readonly TypeResolver typeResolver;
        /// <summary>
        /// Created by the constructor, so one instance and its HTTP client serve every file this
        /// processor handles.
        /// </summary>
        private readonly MsXrefResolver msResolver;

        public MarkdownProcessor(string markdownFolder, TypeResolver typeResolver)
        {
            this.markdownFolder = markdownFolder;
            this.typeResolver = typeResolver;
            this.msResolver = new MsXrefResolver();
        }

        public async Task<List<ResolutionContext>> ProcessFiles()
        {
            var markdownDir = new DirectoryInfo(markdownFolder);

            // Subfolders are searched too.
            var files = markdownDir.GetFiles("*.md", SearchOption.AllDirectories);
            var issues = new List<ResolutionContext>();
            foreach (var file in files)
            {
                var fileContent = File.ReadAllText(file.FullName, Encoding.UTF8);

                var resolutionContext = new ResolutionContext(file.Name);
                var updatedContent = await ProcessFileContent(fileContent, resolutionContext).ConfigureAwait(false);
                // Each file's context is kept even when nothing changed, so the report lists every
                // file.
                issues.Add(resolutionContext);
                // Null means no mention became a link, so the file is left untouched even if some
                // mentions were unresolved or ambiguous.
                if (updatedContent != null)
                {
                    File.WriteAllText(file.FullName, updatedContent, Encoding.UTF8);
                }
            }

            return issues;
        }

        public async Task<string?> ProcessFileContent(string content, ResolutionContext context)
        {
            var sb = new StringBuilder();

            var remainingContent = content.AsMemory();

            while (!remainingContent.IsEmpty)
            {
                int symbolIndex = remainingContent.Span.IndexOf('@');

                if (symbolIndex == -1)
                {
                    sb.Append(remainingContent);
                    break;
                }

                // Text before the "@" is kept verbatim whatever happens to the mention.
                sb.Append(remainingContent[..symbolIndex]);


                if (symbolIndex > 0)
                {
                    if (char.IsWhiteSpace(remainingContent.Span[symbolIndex - 1]))
                    {
                        // The mention runs from "@" over letters, digits and dots, less trailing
                        // dots, so "@Foo.Bar," and a sentence-ending "@Foo.Bar." yield "@Foo.Bar".
                        remainingContent = remainingContent[symbolIndex..];

                        int wordLength = 1;
                        while (wordLength < remainingContent.Length &&
                              (char.IsLetterOrDigit(remainingContent.Span[wordLength])
                              || ((remainingContent.Span[wordLength] == '.'))))
                        {
                            wordLength++;
                        }

                        var typeReference = remainingContent[..wordLength].ToString().TrimEnd('.');

                        var replacement = await this.GetReplacement(typeReference, context).ConfigureAwait(false);

                        sb.Append(replacement);
                        // Advances past the trimmed mention only, so trailing dots stay in the
                        // input and are copied on the next pass.
                        remainingContent = remainingContent[typeReference.Length..];
                    }

                    else
                    {
                        sb.Append('@');
                        // Only the "@" is consumed; the word after it is copied as ordinary text
                        // on later passes.
                        remainingContent = remainingContent[(symbolIndex + 1)..];
                    }
                }
                else //if the @ is the first letter, then it's not the user referencing a type
                {
                    sb.Append('@');
                    remainingContent = remainingContent[(symbolIndex + 1)..];
                }
            }

            // The count is the context's total, so a context reused across calls would also count
            // links from earlier content.
            return context.SuccessfulReferences.Count > 0 ? sb.ToString() : null;
        }

        /// <summary>
        /// Returns link HTML for a mention, or returns the mention unchanged after recording it as
        /// ambiguous or unresolved.
        /// </summary>
        private async Task<string> GetReplacement(string typeReference, ResolutionContext context)
        {


            // Drops "@" and leading dots, so "@.Foo" looks up "Foo".
            var fullName = typeReference.AsSpan(1).ToString().Trim('.');
            var typeName = fullName;

            var resolvedType = this.typeResolver.TryResolve(typeName);
            if (resolvedType != null)
            {
                return this.CreateLink(resolvedType, context);
            }

            // Falls back to type plus member: "@Foo.Bar.Baz" looks up type "Foo.Bar", then a child
            // keyed "Baz", then the first child named "Baz" or starting with "Baz(", such as
            // "Baz(int)".
            var tokens = typeName.Split('.');
            if (tokens.Length > 1)
            {
                typeName = tokens.Take(tokens.Length - 1).JoinString(".");

                var memberName = tokens.Last();

                resolvedType = this.typeResolver.TryResolve(typeName);
                // A type without children has null ChildModels and is skipped here.
                if (resolvedType != null && resolvedType.ChildModels != null)
                {
                    if (resolvedType.ChildModels.TryGetValue(memberName, out var resolvedMember))
                    {
                        return this.CreateLink(resolvedMember, context);
                    }

                    resolvedMember = resolvedType.ChildModels.Values.FirstOrDefault(e => e.Name.StartsWith(memberName + "(") || e.Name == memberName);
                    if (resolvedMember != null)
                    {
                        return this.CreateLink(resolvedMember, context);
                    }
                }
            }

            // Ambiguity is checked on the full mention and on the type part of the member attempt.
            if(this.typeResolver.IsAmbiguous(fullName) || this.typeResolver.IsAmbiguous(typeName))
            {
                context.AmbiguousReferences.Add(typeReference);
                return typeReference;
            }

            // Only names the local models neither resolve nor mark as ambiguous reach the network
            // lookup, which receives the dot-trimmed full name.
            var msType = await this.msResolver.TryResolve(fullName).ConfigureAwait(false);
            if (msType != null)
            {
                return CreateMsLink(msType, context);
            }

            // An unresolved mention is returned as written, so the text keeps its "@".
            context.UnresolvedReferences.Add(typeReference);
            return typeReference;
        }

        private string CreateMsLink(MsTypeMetadata msType, ResolutionContext resolutionContext)
        {
            // Adding to SuccessfulReferences is what makes ProcessFiles write the file back.
            resolutionContext.SuccessfulReferences.Add($"{msType.fullName} => {msType.href}");
            return $"<a href=\"{msType.href}\">{msType.fullName}</a>";
        }

        private string CreateLink(ItemViewModel memberModel, ResolutionContext resolutionContext)
        {
            // A type is labelled by its own name; a member is labelled by the parent's
            // GetNPartName(1), a dot and the member name, so member "Baz" gets a label like
            // "Parent.Baz".
            var memberName = memberModel.Type.Value.IsType() ? memberModel.Name : $"{memberModel.Parent.GetNPartName(1)}.{memberModel.Name}";
            var url = memberModel.Source.GetSourceUrl();

            resolutionContext.SuccessfulReferences.Add($"{memberName} => {url}");
            return $"<a href=\"{url}\">{memberName}</a>";
        }
    }
}
