/*
 * A static class whose static constructor is empty, so loading it does nothing.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;

namespace ShowMeTheXAML
{
    public static class XamlDictionary
    {
        static XamlDictionary()
        {
        }
    }
}
