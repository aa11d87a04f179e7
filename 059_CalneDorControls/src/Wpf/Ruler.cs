using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using CalneDor.Licensing;

namespace CalneDor.Controls.Wpf
{
    /// <summary>
    /// Displays a ruler with numbers.
    /// </summary>
    public partial class Ruler : UserControl
    {
        /// <summary>
        /// Identifies the <see cref="Highlight" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightProperty = DependencyProperty.Register("Highlight", typeof(Brush), typeof(Ruler), new FrameworkPropertyMetadata(SystemColors.ControlBrush, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnHighlightChanged)));

        /// <summary>
        /// Identifies the <see cref="NumberAlignment" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty NumberAlignmentProperty = DependencyProperty.Register("NumberAlignment", typeof(NumberAlignment), typeof(Ruler), new FrameworkPropertyMetadata(NumberAlignment.Center, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnNumberAlignmentChanged)));

        /// <summary>
        /// Identifies the <see cref="NumberCount" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty NumberCountProperty = DependencyProperty.Register("NumberCount", typeof(int), typeof(Ruler), new FrameworkPropertyMetadata(100, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnNumberCountChanged), new CoerceValueCallback(OnNumberCountCoerce)));

        /// <summary>
        /// Identifies the <see cref="NumberCulture" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty NumberCultureProperty = DependencyProperty.Register("NumberCulture", typeof(CultureInfo), typeof(Ruler), new FrameworkPropertyMetadata(CultureInfo.CurrentCulture, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnNumberCultureChanged)));

        /// <summary>
        /// Identifies the <see cref="NumberFormat" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty NumberFormatProperty = DependencyProperty.Register("NumberFormat", typeof(string), typeof(Ruler), new FrameworkPropertyMetadata("0.###", FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnNumberFormatChanged)));

        /// <summary>
        /// Identifies the <see cref="NumberStart" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty NumberStartProperty = DependencyProperty.Register("NumberStart", typeof(double), typeof(Ruler), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnNumberStartChanged), new CoerceValueCallback(OnNumberStartCoerce)));

        /// <summary>
        /// Identifies the <see cref="NumberStep" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty NumberStepProperty = DependencyProperty.Register("NumberStep", typeof(double), typeof(Ruler), new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnNumberStepChanged), new CoerceValueCallback(OnNumberStepCoerce)));

        /// <summary>
        /// Identifies the <see cref="Offset" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register("Offset", typeof(double), typeof(Ruler), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnOffsetChanged), new CoerceValueCallback(OnOffsetCoerce)));

        /// <summary>
        /// Identifies the <see cref="Orientation" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(Ruler), new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnOrientationChanged)));

        /// <summary>
        /// Identifies the <see cref="SegmentSize" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty SegmentSizeProperty = DependencyProperty.Register("SegmentSize", typeof(double), typeof(Ruler), new FrameworkPropertyMetadata(40.0, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnSegmentSizeChanged), new CoerceValueCallback(OnSegmentSizeCoerce)));

        /// <summary>
        /// Special values for the dependecy property TextAlignment.
        /// </summary>
        private const int TextAlignment_Reverse = 0;
        /// <summary>
        /// Custom numbers replace the computed sequence NumberStart + i * NumberStep whenever the
        /// collection is non-empty; any change to it redraws the ruler through
        /// UpdateOnCollectionChanged.
        /// </summary>
        private readonly ObservableCollection<double> customNumbers = new ObservableCollection<double>();
        /// <summary>
        /// Indices refer to number positions, not values. Changing this set does not redraw by
        /// itself; callers must trigger a redraw, for example by changing a property or wrapping
        /// the edit in BeginUpdate and EndUpdate.
        /// </summary>
        private readonly HashSet<int> hiddenIndices = new HashSet<int>();
        /// <summary>
        /// Like HiddenIndices, edits to this set are not observed, so the new highlight shows only
        /// on the next redraw.
        /// </summary>
        private readonly HashSet<int> highlightedIndices = new HashSet<int>();
        /// <summary>
        /// Nesting depth of BeginUpdate calls; redraws are suppressed while it is above zero.
        /// </summary>
        private int updateCounter;
        private DrawingVisual drawingVisual;

        /// <summary>
        /// Initializes a new instance of the <see cref="Ruler" /> class.
        /// </summary>
        public Ruler()
        {
            // The license check is skipped in the designer so the control can be shown at design
            // time.
            if (!DesignerProperties.GetIsInDesignMode(this))
                Checks.CheckLicense(Features.Wpf_Controls_Ruler);
            this.InitializeComponent();
            // The collection handler is attached before the visual exists; any CollectionChanged
            // raised during construction would reach OnDependencyPropertyChanged before
            // drawingVisual is set.
            this.InitializeCustomNumbers();
            // The single DrawingVisual is reused for every redraw; RenderOpen replaces its
            // previous content.
            this.InitializeVisual();
        }

        /// <summary>
        /// Gets the collection with the custom numbers displayed by this control.
        /// </summary>
        /// <value>The collection with the custom numbers.</value>
        public ObservableCollection<double> CustomNumbers
        {
            get { return this.customNumbers; }
        }

        /// <summary>
        /// Gets or sets the brush to use to draw the highlighted numbers.
        /// </summary>
        /// <value>The brush to use to draw the highlighted numbers.</value>
        public Brush Highlight
        {
            get { return (Brush)this.GetValue(HighlightProperty); }
            set { this.SetValue(HighlightProperty, value); }
        }

        /// <summary>
        /// Gets the set of indices of the numbers hidden by this control.
        /// </summary>
        /// <value>The set of indices of the numbers hidden by this control.</value>
        public HashSet<int> HiddenIndices
        {
            get { return this.hiddenIndices; }
        }

        /// <summary>
        /// Gets the set of indices of the numbers highlighted by this control.
        /// </summary>
        /// <value>The set of indices of the numbers highlighted by this control.</value>
        public HashSet<int> HighlightedIndices
        {
            get { return this.highlightedIndices; }
        }

        /// <summary>
        /// Gets or sets the number alignment.
        /// </summary>
        /// <value>The number alignment.</value>
        public NumberAlignment NumberAlignment
        {
            get { return (NumberAlignment)this.GetValue(NumberAlignmentProperty); }
            set { this.SetValue(NumberAlignmentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the number count.
        /// </summary>
        /// <value>The number count.</value>
        public int NumberCount
        {
            get { return (int)this.GetValue(NumberCountProperty); }
            set { this.SetValue(NumberCountProperty, value); }
        }

        /// <summary>
        /// Gets or sets the number culture.
        /// </summary>
        /// <value>The number culture.</value>
        public CultureInfo NumberCulture
        {
            get { return (CultureInfo)this.GetValue(NumberCultureProperty); }
            set { this.SetValue(NumberCultureProperty, value); }
        }

        /// <summary>
        /// Gets or sets the number format.
        /// </summary>
        /// <value>The number format.</value>
        public string NumberFormat
        {
            get { return (string)this.GetValue(NumberFormatProperty); }
            set { this.SetValue(NumberFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the number start.
        /// </summary>
        /// <value>The number start.</value>
        public double NumberStart
        {
            get { return (double)this.GetValue(NumberStartProperty); }
            set { this.SetValue(NumberStartProperty, value); }
        }

        /// <summary>
        /// Gets or sets the number step.
        /// </summary>
        /// <value>The number step.</value>
        public double NumberStep
        {
            get { return (double)this.GetValue(NumberStepProperty); }
            set { this.SetValue(NumberStepProperty, value); }
        }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public double Offset
        {
            get { return (double)this.GetValue(OffsetProperty); }
            set { this.SetValue(OffsetProperty, value); }
        }

        /// <summary>
        /// Gets or sets the orientation.
        /// </summary>
        /// <value>The orientation.</value>
        public Orientation Orientation
        {
            get { return (Orientation)this.GetValue(OrientationProperty); }
            set { this.SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the size of the segment.
        /// </summary>
        /// <value>The size of the segment.</value>
        public double SegmentSize
        {
            get { return (double)this.GetValue(SegmentSizeProperty); }
            set { this.SetValue(SegmentSizeProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is updating.
        /// </summary>
        /// <value><see langword="true" /> if this instance is updating; otherwise, <see langword="false" />.</value>
        protected bool IsUpdating
        {
            get { return this.updateCounter != 0; }
        }

        private static void OnHighlightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Ruler)d).OnDependencyPropertyChanged();
        }

        private static void OnNumberAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Ruler)d).OnDependencyPropertyChanged();
        }

        private static void OnNumberCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Ruler)d).OnDependencyPropertyChanged();
        }

        /// <summary>
        /// A count below one is raised to one so the index range 0..numberCount-1 used when drawing
        /// is never empty.
        /// </summary>
        private static object OnNumberCountCoerce(DependencyObject d, object baseValue)
        {
            int numberCount = (int)baseValue;
            return Math.Max(numberCount, 1);
        }

        private static void OnNumberCultureChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Ruler)d).OnDependencyPropertyChanged();
        }

        private static void OnNumberFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Ruler)d).OnDependencyPropertyChanged();
        }

        /// <summary>
        /// Called when the value of dependency property <see cref="NumberStart" /> has changed.
        /// </summary>
        /// <param name="o">The object the property exists on.</param>
        /// <param name="e">The event data.</param>
        public static void OnNumberStartChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((Ruler)o).OnDependencyPropertyChanged();
        }

        /// <summary>
        /// Called to coerce the value of dependency property <see cref="NumberStart" />.
        /// </summary>
        /// <param name="o">The object the property exists on.</param>
        /// <param name="value">The value to coerce.</param>
        /// <returns>The coerced value.</returns>
        public static object OnNumberStartCoerce(DependencyObject o, object value)
        {
            double numberStart = (double)value;

            // Infinity and NaN fall back to zero because they would make every computed number
            // non-finite.
            if (double.IsInfinity(numberStart) || double.IsNaN(numberStart))
                return 0.0;
            return numberStart;
        }

        /// <summary>
        /// Called when the value of dependency property <see cref="NumberStep" /> has changed.
        /// </summary>
        /// <param name="o">The object the property exists on.</param>
        /// <param name="e">The event data.</param>
        public static void OnNumberStepChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((Ruler)o).OnDependencyPropertyChanged();
        }

        /// <summary>
        /// Called to coerce the value of dependency property <see cref="NumberStep" />.
        /// </summary>
        /// <param name="o">The object the property exists on.</param>
        /// <param name="value">The value to coerce.</param>
        /// <returns>The coerced value.</returns>
        public static object OnNumberStepCoerce(DependencyObject o, object value)
        {
            double numberStep = (double)value;

            // Non-finite steps become zero and negative steps are clamped to zero, so the computed
            // numbers never decrease; a zero step repeats NumberStart at every position.
            if (double.IsInfinity(numberStep) || double.IsNaN(numberStep))
                return 0.0;
            return Math.Max(numberStep, 0.0);
        }

        private static void OnOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Ruler)d).OnDependencyPropertyChanged();
        }

        /// <summary>
        /// Offset is clamped against GetMaximumOffset, which depends on the current count, segment
        /// size, orientation and render size, so the coerced value can become stale when those
        /// change.
        /// </summary>
        private static object OnOffsetCoerce(DependencyObject d, object baseValue)
        {
            double offset = (double)baseValue;
            return ((Ruler)d).GetCoercedOffset(offset);
        }

        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Ruler)d).OnDependencyPropertyChanged();
        }

        /// <summary>
        /// Negative sizes are clamped to zero. A zero size makes the visible segment count infinite
        /// in the fixed-segment layouts.
        /// </summary>
        private static object OnSegmentSizeCoerce(DependencyObject d, object baseValue)
        {
            double segmentSize = (double)baseValue;
            return Math.Max(segmentSize, 0.0);
        }

        /// <summary>
        /// A new segment size can change the maximum offset. When the stored offset falls outside
        /// the new range, UpdateOffset already redraws, so the redraw here is skipped to avoid
        /// drawing twice.
        /// </summary>
        private static void OnSegmentSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Ruler ruler = (Ruler)d;
            if (!ruler.UpdateOffset())
                ruler.OnDependencyPropertyChanged();
        }

        private void UpdateOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.OnDependencyPropertyChanged();
        }

        private void InitializeCustomNumbers()
        {
            this.customNumbers.CollectionChanged += this.UpdateOnCollectionChanged;
        }

        /// <summary>
        /// Notifies this instance of an update.
        /// </summary>
        public void BeginUpdate()
        {
            this.updateCounter++;
        }

        /// <summary>
        /// Notifies this instance of the end of an update.
        /// </summary>
        public void EndUpdate()
        {
            // Extra EndUpdate calls are ignored so the counter never goes negative.
            if (this.updateCounter == 0)
                return;
            // The redraw happens only when the outermost update ends, so nested Begin/End pairs
            // draw once.
            if (--this.updateCounter == 0)
                this.OnDependencyPropertyChanged();
        }

        /// <summary>
        /// Gets the maximum offset.
        /// </summary>
        /// <returns>The maximum offset.</returns>
        public double GetMaximumOffset()
        {
            // Scroll range is the full ruler length minus the visible length. For example, 100
            // numbers of 40 in a 1000 wide control give 4000 - 1000 = 3000; a ruler shorter than
            // the control gives 0.
            int numberCount = this.GetNumberCount();
            double rulerSize = (double)numberCount * this.SegmentSize;
            double controlSize = this.Orientation == Orientation.Horizontal ? this.RenderSize.Width : this.RenderSize.Height;
            if (rulerSize <= controlSize)
                return 0.0;
            return rulerSize - controlSize;
        }

        /// <summary>
        /// Invokes whenever the size of the rendered visual has changed.
        /// </summary>
        /// <param name="sizeInfo">The <see cref="SizeChangedInfo" /> instance containing the event data.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="sizeInfo"/> parameter is <see langword="null" />.</exception>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // A size change alters the visible segment count and the stretch layouts, so the whole
            // ruler is redrawn.
            this.OnDependencyPropertyChanged();
        }

        private void InitializeVisual()
        {
            this.drawingVisual = new DrawingVisual();
            this.DrawingCanvas.VisualCollection.Add(this.drawingVisual);
        }

        /// <summary>
        /// Returns true when the stored offset lies outside the currently allowed range. It
        /// re-coerces Offset in that case, which redraws through OnOffsetChanged.
        /// </summary>
        private bool UpdateOffset()
        {
            double offset = this.Offset;
            double newOffset = this.GetCoercedOffset(offset);
            if (newOffset == offset)
                return false;
            this.CoerceValue(OffsetProperty);
            return true;
        }

        private double GetCoercedOffset(double offset)
        {
            if (double.IsInfinity(offset))
                return 0.0;
            if (double.IsNaN(offset))
                return 0.0;
            // Clamps to [0, maximum]; GetMaximumOffset never returns a negative value, so the
            // range is always valid.
            return Math.Min(Math.Max(offset, 0.0), this.GetMaximumOffset());
        }

        private Brush GetDisplayBrush(int index)
        {
            if (this.HighlightedIndices.Contains(index))
                return this.Highlight;
            else
                return this.Foreground;
        }

        private int GetNumberCount()
        {
            // A non-empty custom collection overrides NumberCount completely.
            if (this.CustomNumbers.Count == 0)
                return this.NumberCount;
            else
                return this.CustomNumbers.Count;
        }

        private void OnDependencyPropertyChanged()
        {
            // Suppressed during BeginUpdate/EndUpdate; EndUpdate draws once when the last update
            // ends.
            if (this.IsUpdating)
                return;
            #region Update Visual
            bool useCustomNumbers = this.CustomNumbers.Count != 0;
            int numberCount = this.GetNumberCount();
            bool isVertical = this.Orientation == Orientation.Vertical;
            double rulerWidth = this.RenderSize.Width;
            double rulerHeight = this.RenderSize.Height;
            Typeface typeface = new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch);
            // Every early return below leaves this context open; only the Close at the end commits
            // the new drawing.
            DrawingContext drawingContext = this.drawingVisual.RenderOpen();
            switch (this.NumberAlignment)
            {
                case NumberAlignment.Center:
                case NumberAlignment.Far:
                case NumberAlignment.Near:
                    double segmentSize = this.SegmentSize;
                    // Ceiling counts a partly visible last segment. For example, a width of 1000
                    // and segment size 40 give 25 segments.
                    int visibleSegmentCount = isVertical ? (int)Math.Ceiling(this.RenderSize.Height / segmentSize) : (int)Math.Ceiling(this.RenderSize.Width / segmentSize);
                    // Index of the first segment cut by the left or top edge. For example, an
                    // offset of 130 with size 40 gives index 3.
                    int visibleSegmentStartIndex = (int)Math.Floor(this.Offset / segmentSize);
                    int visibleSegmentStopIndex = visibleSegmentStartIndex + visibleSegmentCount;
                    // Both ends are clamped into 0..numberCount-1, so the inclusive loop below
                    // never indexes past the custom numbers.
                    visibleSegmentStartIndex = Math.Min(Math.Max(visibleSegmentStartIndex, 0), numberCount - 1);
                    visibleSegmentStopIndex = Math.Min(Math.Max(visibleSegmentStopIndex, 0), numberCount - 1);
                    // for text offset
                    double textOffset = -this.Offset % segmentSize;
                    // End of the last drawn label; a label starting before this point would
                    // overlap it and is skipped.
                    double drawnTextEnd = textOffset;
                    // The stop index is inclusive, so one extra segment is covered beyond the
                    // visible count, which handles a partly visible last segment.
                    for (int i = visibleSegmentStartIndex; i <= visibleSegmentStopIndex; i++, textOffset += segmentSize)
                    {
                        // The position still advances for hidden numbers, so the remaining labels
                        // stay in their own segments.
                        if (this.HiddenIndices.Contains(i))
                            continue;
                        double number = useCustomNumbers ? this.CustomNumbers[i] : this.NumberStart + i * this.NumberStep;
                        FormattedText formattedText = new FormattedText(
                            number.ToString(this.NumberFormat, this.NumberCulture),
                            this.NumberCulture,
                            FlowDirection.LeftToRight,
                            typeface,
                            this.FontSize,
                            this.GetDisplayBrush(i));
                        double formattedTextSize = isVertical ? formattedText.Height : formattedText.Width;
                        double numberOffset;
                        switch (this.NumberAlignment)
                        {
                            case NumberAlignment.Center:
                                // The label is centered in its segment. For example, with segment
                                // 40 and text width 24 it starts 8 in.
                                numberOffset = (segmentSize - formattedTextSize) * 0.5;
                                break;
                            case NumberAlignment.Far:
                                numberOffset = segmentSize - formattedTextSize;
                                break;
                            case NumberAlignment.Near:
                                numberOffset = 0.0;
                                break;
                            default:
                                throw new ApplicationException($"Unknown value for property NumberAlignment. ({this.NumberAlignment})");
                        }
                        double textPosition = textOffset + numberOffset;
                        Point formattedTextOffset;
                        if (isVertical)
                            formattedTextOffset = new Point((rulerWidth - formattedText.Width) * 0.5, textPosition);
                        else
                            formattedTextOffset = new Point(textPosition, (rulerHeight - formattedText.Height) * 0.5);
                        // Overlapping labels are dropped rather than squeezed, so a large font
                        // with a small segment shows only every few numbers.
                        if (textPosition >= drawnTextEnd) // textwise arrangement
                        {
                            drawingContext.DrawText(formattedText, formattedTextOffset);
                            drawnTextEnd = isVertical ? textPosition + formattedText.Height : textPosition + formattedText.Width;
                        }
                    }
                    break;
                case NumberAlignment.StretchSegments:
                    // The control length is split into numberCount equal slots, ignoring
                    // SegmentSize and Offset. For example, width 500 with 10 numbers gives slots
                    // of 50.
                    double singleSegmentSize = isVertical ? rulerHeight / (double)numberCount : rulerWidth / (double)numberCount;
                    // Below one unit per slot, nothing is drawn.
                    if (singleSegmentSize < 1.0)
                        return;
                    double segmentTextOffset = 0.0;
                    double drawnSegmentTextEnd = 0.0;
                    for (int i = 0; i < numberCount; i++, segmentTextOffset += singleSegmentSize)
                    {
                        if (this.HiddenIndices.Contains(i))
                            continue;
                        // This check happens before the text is built, so slots that start inside
                        // the previous label skip formatting.
                        if (segmentTextOffset >= drawnSegmentTextEnd)
                        {
                            double number = useCustomNumbers ? this.CustomNumbers[i] : this.NumberStart + i * this.NumberStep;
                            FormattedText formattedText = new FormattedText(
                                number.ToString(this.NumberFormat, this.NumberCulture),
                                this.NumberCulture,
                                FlowDirection.LeftToRight,
                                typeface,
                                this.FontSize,
                                this.GetDisplayBrush(i));
                            double segmentTextPosition;
                            Point formattedTextOffset;
                            if (isVertical)
                            {
                                segmentTextPosition = segmentTextOffset + ((singleSegmentSize - formattedText.Height) * 0.5);
                                formattedTextOffset = new Point((rulerWidth - formattedText.Width) * 0.5, segmentTextPosition);
                            }
                            else
                            {
                                segmentTextPosition = segmentTextOffset + ((singleSegmentSize - formattedText.Width) * 0.5);
                                formattedTextOffset = new Point(segmentTextPosition, (rulerHeight - formattedText.Height) * 0.5);
                            }
                            // A label wider than its slot can start before its slot begins; the
                            // second check catches it overlapping the previous label.
                            if (segmentTextPosition >= drawnSegmentTextEnd)
                            {
                                drawingContext.DrawText(formattedText, formattedTextOffset);
                                drawnSegmentTextEnd = isVertical ? segmentTextPosition + formattedText.Height : segmentTextPosition + formattedText.Width;
                            }
                        }
                    }
                    break;
                case NumberAlignment.StretchNumbers:
                    double centerTextOffset;
                    double numberSegmentSize;
                    // With two or more numbers, the first and last labels sit on the two edges.
                    // For example, width 500 and 6 numbers put the centers 100 apart.
                    if (numberCount > 1)
                    {
                        centerTextOffset = 0.0;
                        numberSegmentSize = isVertical ? rulerHeight / (double)(numberCount - 1) : rulerWidth / (double)(numberCount - 1);
                        if (numberSegmentSize < 1.0)
                            return;
                    }
                    else
                    {
                        // A single number is centered in the control.
                        centerTextOffset = isVertical ? rulerHeight * 0.5 : rulerWidth * 0.5;
                        numberSegmentSize = 0.0;
                    }
                    double drawnEndTextOffset = 0.0;
                    for (int i = 0; i < numberCount; i++, centerTextOffset += numberSegmentSize)
                    {
                        if (this.HiddenIndices.Contains(i))
                            continue;
                        double number = useCustomNumbers ? this.CustomNumbers[i] : this.NumberStart + i * this.NumberStep;
                        FormattedText formattedText = new FormattedText(
                            number.ToString(this.NumberFormat, this.NumberCulture),
                            this.NumberCulture,
                            FlowDirection.LeftToRight,
                            typeface,
                            this.FontSize,
                            this.GetDisplayBrush(i));
                        double formattedTextOffset;
                        Point formattedTextPosition;
                        if (isVertical)
                        {
                            formattedTextOffset = centerTextOffset - (formattedText.Height * 0.5);
                            // Edge labels are clamped inside the control instead of being half cut
                            // off at the ends.
                            formattedTextOffset = Math.Min(Math.Max(formattedTextOffset, 0.0), rulerHeight - formattedText.Height);
                            formattedTextPosition = new Point((rulerWidth - formattedText.Width) * 0.5, formattedTextOffset);
                        }
                        else
                        {
                            formattedTextOffset = centerTextOffset - (formattedText.Width * 0.5);
                            formattedTextOffset = Math.Min(Math.Max(formattedTextOffset, 0.0), rulerWidth - formattedText.Width);
                            formattedTextPosition = new Point(formattedTextOffset, (rulerHeight - formattedText.Height) * 0.5);
                        }
                        // A label that would start inside the previous label is skipped, including
                        // after edge clamping.
                        if (formattedTextOffset < drawnEndTextOffset) // do not draw over another text.
                            continue;
                        drawingContext.DrawText(formattedText, formattedTextPosition);
                        drawnEndTextOffset = isVertical ? formattedTextOffset + formattedText.Height : formattedTextOffset + formattedText.Width;
                    }
                    break;
                default:
                    throw new ApplicationException($"Unknown value for property NumberAlignment. ({this.NumberAlignment})");
            }
            drawingContext.Close();
            #endregion
        }
    }
}
