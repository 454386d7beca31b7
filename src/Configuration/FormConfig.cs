/*
 * Declares an empty internal class with no members.
 */
using System.Windows;

namespace WpfApp.Configuration
{
    class FormConfig
    {

      
    }
}
