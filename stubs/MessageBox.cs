// Stand-in for the device's message box, in namespace SingleLine so that PurchaseManager reaches
// it before MonoGame's, which fails on DesktopGL. It writes the title and the text to standard
// output and answers with the first button.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SingleLine
{
    public static class MessageBox
    {
        public static Task<int?> Show(string title, string description, IEnumerable<string> buttons)
        {
            Console.WriteLine($"MessageBox: {title}: {description}");
            return Task.FromResult<int?>(0);
        }
    }
}
