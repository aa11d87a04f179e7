/*
 * Attached property that, when set true on an element, scrolls the first ScrollViewer inside it
 * while a drag hovers near its top or bottom edge. A change of the property detaches the
 * PreviewDragOver listener and reattaches it only for true. A single static timestamp throttles
 * the scroll steps.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Norrimex.Class.View
{
  public static class DragDropExtension
  {
    public static readonly DependencyProperty ScrollOnDragDropProperty =
        DependencyProperty.RegisterAttached("ScrollOnDragDrop", typeof(bool), typeof(DragDropExtension),
        new PropertyMetadata(false, HandleScrollOnDragDropChanged));

    /// <summary>
    /// Shared by every container that uses the property, so the throttle applies across all of them
    /// together rather than per element.
    /// </summary>
    private static DateTime s_lastTime = DateTime.MinValue;

    public static bool GetScrollOnDragDrop(DependencyObject element)
    {
      if (element == null)
        throw new ArgumentNullException("element");
      return (bool)element.GetValue(ScrollOnDragDropProperty);
    }

    public static void SetScrollOnDragDrop(DependencyObject element, bool value)
    {
      if (element == null)
        throw new ArgumentNullException("element");
      element.SetValue(ScrollOnDragDropProperty, value);
    }

    private static void HandleScrollOnDragDropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      FrameworkElement container = d as FrameworkElement;
      if (container == null)
        return;
      // Detaching first means that setting true twice never adds the handler twice.
      Unsubscribe(container);
      if (true.Equals(e.NewValue))
        Subscribe(container);
    }

    private static void Subscribe(FrameworkElement container)
    {
      container.PreviewDragOver += OnContainerPreviewDragOver;
    }

    private static void OnContainerPreviewDragOver(object sender, DragEventArgs e)
    {
      FrameworkElement container = sender as FrameworkElement;
      if (container == null)
        return;
      bool canContentScroll = (bool)container.GetValue(ScrollViewer.CanContentScrollProperty);
      TimeSpan timeSpan = (DateTime.UtcNow - s_lastTime);
      // When CanContentScroll is true on the container, a step is allowed every 300 ms and is 3.35
      // units. Otherwise a step is allowed every 20 ms and is 30 units.
      if (timeSpan.TotalMilliseconds < (canContentScroll ? 300 : 20))
        return;
      s_lastTime = DateTime.UtcNow;
      ScrollViewer sc = GetFirstVisualChild<ScrollViewer>(container);
      if (sc == null)
        return;
      double height = sc.ActualHeight;
      // The edge band is 40 units, or a quarter of the height if that is smaller. The step shrinks
      // linearly with distance into the band. Example: height 200 gives a band of 40, and a
      // pointer at y = 10 scrolls up 30 × 30/40 = 22.5.
      double edgeBand = Math.Min(40.0, height * 0.25);
      double y = e.GetPosition(sc).Y;
      double scrollStep = canContentScroll ? 3.35 : 30.0;
      if (y < edgeBand)
      {
        scrollStep *= (edgeBand - y) / edgeBand;
        sc.ScrollToVerticalOffset(sc.VerticalOffset - scrollStep);
      }
      else if (y > height - edgeBand)
      {
        scrollStep *= (edgeBand - (height - y)) / edgeBand;
        sc.ScrollToVerticalOffset(sc.VerticalOffset + scrollStep);
      }
    }

    private static void Unsubscribe(FrameworkElement container)
    {
      container.PreviewDragOver -= OnContainerPreviewDragOver;
    }

    /// <summary>
    /// Depth-first, pre-order search below depObj; depObj itself is not tested. Returns null when
    /// nothing of type T is found.
    /// </summary>
    public static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
    {
      if (depObj != null)
      {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
          DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
          if (child != null && child is T)
          {
            return (T)child;
          }

          T found = GetFirstVisualChild<T>(child);
          if (found != null)
          {
            return found;
          }
        }
      }

      return null;
    }
  }
}
