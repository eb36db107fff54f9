/*
 * Builds a regular expression that matches a given file name, or any name, followed by a dot and
 * one of several endings, so that RegexTransferFilter can test names against it.
 */
using System.Text;

namespace ALRINOR.Zeno.CloudStorage
{
    public class FileEndingTransferFilter : RegexTransferFilter
    {
        public FileEndingTransferFilter(string[] fileEndings, string fileName) : base("")
        {
            var builder = new StringBuilder();
            builder.Append("^");
            if (!string.IsNullOrEmpty(fileName))
            {
                builder.Append(fileName);
            }
            else
            {
                builder.Append(".*");
            }
            builder.Append(@"\.");
            builder.Append("(");
            foreach (var end in fileEndings)
            {
                builder.Append('(');
                builder.Append(end);
                builder.Append(')');
                builder.Append("|");
            }
            // Removes the trailing '|'. For endings {"txt","csv"} and name "a", the pattern
            // becomes ^a\.((txt)|(csv)). It has no end anchor, so "a.txtx" also matches. The name
            // and endings go in unescaped, so any regex characters in them keep their regex
            // meaning.
            builder.Remove(builder.Length - 1, 1);
            builder.Append(')');
            Filter = builder.ToString();
        }

        public FileEndingTransferFilter(string[] fileEndings, string fileName, bool recursive) : this(fileEndings, fileName)
        {
            Recursive = recursive;
        }
    }
}
