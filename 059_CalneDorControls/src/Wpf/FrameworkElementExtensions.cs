namespace CalneDor.Controls.Wpf
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    using CalneDor.Core;

    /// <summary>
    ///     Provides various extension methods for <see cref = "FrameworkElement" /> class.
    /// </summary>
    public static class FrameworkElementExtensions
    {
        /// <summary>
        ///     Finds and returns child of <see cref = "parent" /> which has name <see cref = "childName" /> and type
        ///     of <see cref = "T" />. In case when <see cref = "childName" /> is <b>null</b> or empty string, method returns first
        ///     found child of <see cref = "T" /> type.
        /// </summary>
        /// <typeparam name = "T">The type of child element.</typeparam>
        /// <param name = "parent">The parent. A FrameworkElement from which to initiate the search.</param>
        /// <param name = "childName">Name of child which type is <see cref = "T" />.</param>
        /// <returns>Found child or <b>null</b>.</returns>
        /// <example>
        ///     Object can be found using this simple code snippet:
        ///     <code language = "cs">
        ///          TreeViewItem item = treeView.FindChild&lt;TreeViewItem&gt;("RootItem");
        ///      </code>
        /// </example>
        public static T FindChild<T>(this FrameworkElement parent, String childName = "") where T : DependencyObject
        {
            // With the default empty name, the first descendant of type T is returned.
            return FindChildInternal<T>(parent, childName);
        }

        private static T FindChildInternal<T>(DependencyObject parent, String childName = "") where T : DependencyObject
        {
            // A null name throws, while an empty name means any name matches.
            Checks.CheckNotNull(childName);

            // The loop body always returns, so it runs at most once and acts as a null check on
            // parent.
            while (parent != null)
            {
                var child = default(T);
                var childrenCount = VisualTreeHelper.GetChildrenCount(parent);

                for (var i = 0; i < childrenCount; ++i)
                {
                    var subChild = VisualTreeHelper.GetChild(parent, i);
                    var validChild = subChild as T;

                    if (validChild != null)
                    {
                        // A child that matches by type is returned at once when no name is given.
                        if (String.IsNullOrEmpty(childName))
                        {
                            child = validChild;
                            break;
                        }
                        else
                        {
                            var element = validChild as FrameworkElement;

                            // Names are compared ordinally, so the match is case-sensitive.
                            // Elements that are not FrameworkElement have no name and cannot
                            // match.
                            if (element != null && element.Name.Equals(childName, StringComparison.Ordinal))
                            {
                                child = validChild;
                                break;
                            }
                        }
                    }

                    // The search is depth-first, and it also runs when the name did not match. It
                    // descends before moving to the next sibling, so a deep match can win over a
                    // shallower later sibling.
                    child = FindChildInternal<T>(subChild, childName);

                    if (child != null)
                    {
                        break;
                    }
                }

                return child;
            }

            return null;
        }
    }
}
