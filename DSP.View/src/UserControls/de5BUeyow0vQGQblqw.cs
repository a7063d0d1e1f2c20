// Stand-in for an obfuscator's string table that InPEQDiagram.xaml.cs calls by number.
// The table itself is not in the source; this returns no text for any number and decodes nothing.
namespace de5BUeyow0vQGQblqw
{
    internal static class tGKfh2CH8Hn5KYlMr8
    {
        internal static string yMqsLkv66M(int id)
        {
            return string.Empty;
        }
    }
}
