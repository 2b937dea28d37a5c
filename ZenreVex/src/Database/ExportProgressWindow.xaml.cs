/*
 * Bare WPF window shown while hands export; closing it cancels the export.
 */
using System.Windows;

namespace ZenreVex.Database
{
    public class ExportProgressWindow : Window
    {
    }
}
