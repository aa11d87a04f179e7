using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Norrimex
{
    /// <summary>
    /// Ricerca dei controlli nell'albero visuale di una finestra WPF.
    /// </summary>
    internal static class AnControlSupport
    {
        /// <summary>
        /// Il primo figlio (a qualsiasi profondità) del tipo dato con quel nome, o null.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string csName) where T : FrameworkElement
        {
            foreach (T child in GetVisualChildren<T>(parent))
            {
                if (child.Name == csName)
                    return child;
            }
            return null;
        }

        /// <summary>
        /// Tutti i figli (a qualsiasi profondità) del tipo dato, in ordine di albero.
        /// </summary>
        public static IEnumerable<T> GetVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            int nCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < nCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found)
                    yield return found;
                foreach (T descendant in GetVisualChildren<T>(child))
                    yield return descendant;
            }
        }
    }
}
