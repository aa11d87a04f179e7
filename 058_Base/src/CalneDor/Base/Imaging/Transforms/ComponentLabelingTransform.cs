namespace CalneDor.Base.Imaging.Transforms
{
    using System; using Math; using Pictures; using ColorManagement; using Core.Collections;

    public sealed class ComponentLabelingTransform
    {
        static
        ComponentLabelingTransform()
        {
            // The static constructor runs once, before the first use of the type. An exception
            // thrown by the license check therefore surfaces as a TypeInitializationException, and
            // every later use of the type fails the same way.
            Licensing.Checks.CheckLicense(Licensing.ExtendedFeature.ComponentLabeling);
        }

        #region constants

        private const String ExceptionForegroundOverflow = "Number of disjoint sets reached its maximum.";

        public
        const Byte ValueBackground8 = 0;

        public
        const Byte ValueForeground8 = 0xFF;

        public
        const UInt16 ValueBackground16 = 0;

        public
        const UInt16 ValueForegound16 = 0xFFFF;

        #endregion

        #region static methods

        /// <summary>
        /// Gets a color map which can be used to display a labeled image.
        /// </summary>
        /// <param name="pictureLabels">
        /// The source image containing labels.
        /// </param>
        /// <param name="labelCount">
        /// The total label count.
        /// </param>
        /// <returns>
        /// A new RGB <see cref="SpatialPicture"/> instance that displays the labeled image
        /// in color.
        /// </returns>
        public static
        SpatialPicture GetColorMap(SpatialPicture pictureLabels, Int32 labelCount)
        {
            // Renders a label picture as RGB for display. Label 0 is drawn black, and every other
            // label takes its colour from a generated palette.
            Checks.CheckPicture(pictureLabels, true);
            Checks.CheckBitDepth(pictureLabels.BitDepth, BitDepth.Bpp8, BitDepth.Bpp16);
            // labelCount must be positive. The palette is built from it, so it should cover the
            // largest label value present in the picture.
            CalneDor.Core.Checks.CheckTrue(labelCount > 0);

            BitDepth bitDepth = pictureLabels.BitDepth;
            Int32 w = pictureLabels.Width;
            Int32 h = pictureLabels.Height;
            // The output keeps the bit depth of the label picture, so 16-bit labels produce 16-bit
            // colour channels.
            SpatialPicture pictureRgb = new SpatialPicture(ColorSpace.Rgb, bitDepth, w, h);
            if (pictureLabels.BitDepth == BitDepth.Bpp8)
            {
                Byte[,,] labels = (Byte[,,])pictureLabels.Data;
                Byte[,,] rgb = (Byte[,,])pictureRgb.Data;

                Color8[] palette = PaletteGenerator.GeneratePalette8(labelCount);

                for (Int32 i = 0; i < h; i++)
                {
                    for (Int32 j = 0; j < w; j++)
                    {
                        Byte labelValue = labels[0, i, j];
                        if (labelValue == 0)
                        {
                            rgb[0, i, j] = 0; rgb[1, i, j] = 0; rgb[2, i, j] = 0;
                            continue;
                        }
                        // The palette is indexed directly by the label value.
                        Color8 color = palette[labelValue];
                        // The palette channels are written in reverse order: Channel3 goes to
                        // plane 0, and Channel1 goes to plane 2.
                        rgb[0, i, j] = (Byte)color.Channel3; rgb[1, i, j] = (Byte)color.Channel2; rgb[2, i, j] = (Byte)color.Channel1;
                    }
                }
            }
            else
            {
                UInt16[,,] labels = (UInt16[,,])pictureLabels.Data;
                UInt16[,,] rgb = (UInt16[,,])pictureRgb.Data;

                Color16[] palette = PaletteGenerator.GeneratePalette16(labelCount);

                for (Int32 i = 0; i < h; i++)
                {
                    for (Int32 j = 0; j < w; j++)
                    {
                        UInt16 labelValue = labels[0, i, j];
                        if (labelValue == 0)
                        {
                            rgb[0, i, j] = 0; rgb[1, i, j] = 0; rgb[2, i, j] = 0;
                            continue;
                        }
                        Color16 color = palette[labelValue];
                        // The 16-bit palette is written with the same reversed channel order as
                        // the 8-bit one.
                        rgb[0, i, j] = (UInt16)color.Component3; rgb[1, i, j] = (UInt16)color.Component2; rgb[2, i, j] = (UInt16)color.Component1;
                    }
                }
            }

            return pictureRgb;
        }

        #endregion

        #region CCL

        public Connectivity Connectivity { [System.Diagnostics.DebuggerStepThrough] get; [System.Diagnostics.DebuggerStepThrough] set; }

        const Connectivity defaultConnectivity = Connectivity.FourConnected;

        /// <summary>
        /// Labels the connected foreground regions of a single-channel 8- or 16-bit picture in
        /// place, with four- or eight-neighbour adjacency. Any non-zero input value counts as
        /// foreground. On return, each region holds a consecutive label from the disjoint-set map,
        /// and labelCount holds the count reported by that map. The scan and the remap both skip
        /// the outer row and column on every side, so those pixels keep their input values.
        /// </summary>
        public
        void Compute(ref SpatialPicture pictureLabels, out Int32 labelCount)
        {
            Checks.CheckPicture(pictureLabels, 1);
            Checks.CheckBitDepth(pictureLabels.BitDepth, BitDepth.Bpp8, BitDepth.Bpp16);

            BitDepth bitDepth = pictureLabels.BitDepth;
            Int32 w = pictureLabels.Width;
            Int32 h = pictureLabels.Height;

            // wp and hp are the last column and row indices. Loops bounded by them visit only
            // interior pixels, so the i - 1, j - 1 and j + 1 neighbour reads never leave the
            // array. For a 5x4 picture, columns 1..3 and rows 1..2 are visited.
            Int32 wp = w - 1;
            Int32 hp = h - 1;

            // The disjoint set is sized to the full value range of the pixel type, so every
            // provisional label that can be written into the picture is a valid index.
            Int32 paletteSize = bitDepth == BitDepth.Bpp8 ? 256 : 65536;

            DisjointSet labelSet = new DisjointSet(paletteSize);
            // Element 0 is reserved for the background, so provisional labels handed out later
            // start above 0 and never collide with the background value.
            labelSet.Add(); // background component

            #region 8 bpp

            if (bitDepth == BitDepth.Bpp8)
            {
                Byte[,,] labels = (Byte[,,])pictureLabels.Data;

                // The pass works in place in raster order. Pixels above and to the left already
                // hold provisional labels, while the current pixel still holds its input value
                // until it is overwritten at the end of the iteration.
                switch (this.Connectivity)
                {
                    case Connectivity.FourConnected:
                        {
                            // #1 First pass: iterative algorithm
                            //  1) The raster scan starts at picture[0, 0] and scans right, then down, as is done conventionally.
                            //  2) At each position, the top-id and left-id points are referred to as: north and west.
                            //  3) The scenarios are:
                            //      0) If point == 0, Break. 

                            //      1) Both are empty. Create a new component number and assign that number to the point. 
                            //      This new component will be the label, or minimum id, for any further UnionFind merging.
                            //          [0]
                            //          [X]

                            //      2) North (west) is empty. (OR VICE-VERSA) Assign the west (north) component number to the point.
                            //          [Yn]      [Yw]
                            //          [X ]       [X]

                            //      3) Neither is empty and they are the same. Assign the component number to the point.
                            //          [Yn][Yw]
                            //          [X ][X ]

                            //      4) Neither is empty and they are different. Assign the smaller component number to the point,
                            //      and UnionFind the pair.
                            //          [Y1][Y2]
                            //          [X ][X ]

                            for (Int32 i = 1; i < hp; i++)
                            {
                                for (Int32 j = 1; j < wp; j++)
                                {
                                    Byte labelActual = labels[0, i, j];
                                    if (labelActual == ValueBackground8)
                                        continue;

                                    // labelLeft reads row i - 1 (the pixel above), and labelRight
                                    // reads column j - 1 (the pixel to the left). Together they
                                    // are the two four-connected neighbours already visited in
                                    // raster order.
                                    Byte labelLeft = i > 1 ? labels[0, i - 1, j] : ValueBackground8;
                                    Byte labelRight = j > 1 ? labels[0, i, j - 1] : ValueBackground8;

                                    if (labelLeft == ValueBackground8 && labelRight == ValueBackground8) // occurrence (1)
                                    {
                                        // The count is checked before Add, so the set stops
                                        // growing before a provisional label could reach 0xFF. The
                                        // Byte cast that follows would otherwise wrap.
                                        if (labelSet.Count == 0xFF)
                                            throw new ApplicationException(ExceptionForegroundOverflow);

                                        labelActual = (Byte)labelSet.Add();
                                    }
                                    else
                                    {
                                        // Starting from 0xFF and taking the minimum over the
                                        // non-background neighbours yields the smallest neighbour
                                        // label. At least one neighbour is non-zero in this
                                        // branch. For example, neighbours 5 and 3 give 3.
                                        labelActual = 0xFF;
                                        if (labelLeft != ValueBackground8)
                                            labelActual = Math.Min(labelActual, labelLeft);
                                        if (labelRight != ValueBackground8)
                                            labelActual = Math.Min(labelActual, labelRight);

                                        // Each non-background neighbour whose label differs from
                                        // the chosen minimum is merged into it. With neighbours 5
                                        // and 3, Union(3, 5) records that both labels belong to
                                        // one region. Without this step, the region would be split
                                        // into two labels after the remap.
                                        if (labelLeft != ValueBackground8 && labelLeft != labelActual)
                                            labelSet.Union(labelActual, labelLeft);
                                        if (labelRight != ValueBackground8 && labelRight != labelActual)
                                            labelSet.Union(labelActual, labelRight);
                                    }

                                    // The provisional label is written back at once, so the pixels
                                    // to the right and the row below see it as a neighbour.
                                    labels[0, i, j] = labelActual;
                                }
                            }

                            break;
                        }

                    case Connectivity.EightConnected:
                        {
                            // #1 First pass: iterative algorithm
                            //  1) The raster scan starts at picture[0, 0] and scans right, then down, as is done conventionally.
                            //  2) At each position, the top-left-id, top-id, top-right-id and left-id points are referred to as.
                            //  3) The scenarios are:
                            //      0) If actual mask value == BACKGROUND, Break. 

                            //      1) All are empty. Create a new component number and assign that number to the actual point. 
                            //      This new component will be the label, or minimum id, for any further UnionFind merging.
                            //          [0][0][0]
                            //          [0][X]

                            //      2) TopLeft is different from all but Left, Top and TopRight, which are empty. 
                            //      (OR VICE-VERSA) Assign their component number to the actual one.
                            //          [YTl][0][0]      [Yl][0][0]      [0][Yt][0]      [0][0][Ytr]
                            //          [0  ][X][0]       [0][X]          [0][X][0]      [0][0][X  ]

                            //      3) Any different among TopLeft, TopRight, Left or Top, but the others are empty.
                            //      Assign the minimal TopLeft, TopRight, Left or Top component number to the actual one
                            //      and link the disjoint component sets.
                            //          [Yn][0][0]      [Yn][Yn][0]      [Yn][Yn][Yn]
                            //          [0 ][X][0]       [0 ][X ][0]      [0 ][X ][0 ]
                            //          
                            //      4) TopLeft, TopRight, Left and Top are different from one another.
                            //      Assign the minimal TopLeft, TopRight, Left or Top together to the actual one
                            //      and link the disjoint component sets.
                            //          [Ym][0][0]      [0][Ym][0]      [0][0][Ym]      [0][0][0 ]
                            //          [0 ][X][Yn]     [Yo][X][0 ]      [0][X][Yp]      [0][X][Yq]

                            for (Int32 i = 1; i < hp; i++)
                            {
                                for (Int32 j = 1; j < wp; j++)
                                {
                                    Byte labelActual = labels[0, i, j];
                                    if (labelActual == ValueBackground8)
                                        continue;

                                    // The four neighbours read here (top-left, top, top-right,
                                    // left) are the eight-connected neighbours already visited in
                                    // raster order. The bottom-side neighbours are linked later,
                                    // when those pixels are scanned.
                                    Byte labelTopLeft = i > 1 && j > 1 ? labels[0, i - 1, j - 1] : ValueBackground8;
                                    Byte labelTop = i > 1 ? labels[0, i - 1, j] : ValueBackground8;
                                    Byte labelTopRight = i > 1 && j + 1 < wp ? labels[0, i - 1, j + 1] : ValueBackground8;
                                    Byte labelLeft = j > 1 ? labels[0, i, j - 1] : ValueBackground8;

                                    if (labelTopLeft == ValueBackground8 && labelTop == ValueBackground8
                                        && labelTopRight == ValueBackground8 && labelLeft == ValueBackground8) // occurrence (1)
                                    {
                                        // The count is checked before the set grows, for the same
                                        // reason as in the four-connected case: the new label must
                                        // fit the Byte cast.
                                        if (labelSet.Count == 0xFF)
                                            throw new ApplicationException(ExceptionForegroundOverflow);

                                        labelActual = (Byte)labelSet.Add();
                                    }
                                    else
                                    {
                                        // The minimum is taken over all four neighbours first, and
                                        // only then are the others merged into it. Every Union
                                        // call therefore joins toward the smallest label.
                                        labelActual = 0xFF;

                                        if (labelTopLeft != ValueBackground8)
                                            labelActual = Math.Min(labelActual, labelTopLeft);
                                        if (labelTop != ValueBackground8)
                                            labelActual = Math.Min(labelActual, labelTop);
                                        if (labelTopRight != ValueBackground8)
                                            labelActual = Math.Min(labelActual, labelTopRight);
                                        if (labelLeft != ValueBackground8)
                                            labelActual = Math.Min(labelActual, labelLeft);

                                        if (labelTopLeft != ValueBackground8 && labelTopLeft != labelActual)
                                            labelSet.Union(labelActual, labelTopLeft);
                                        if (labelTop != ValueBackground8 && labelTop != labelActual)
                                            labelSet.Union(labelActual, labelTop);
                                        if (labelTopRight != ValueBackground8 && labelTopRight != labelActual)
                                            labelSet.Union(labelActual, labelTopRight);
                                        if (labelLeft != ValueBackground8 && labelLeft != labelActual)
                                            labelSet.Union(labelActual, labelLeft);
                                    }

                                    labels[0, i, j] = labelActual;
                                }
                            }

                            break;
                        }

                    default:
                        // Any Connectivity value other than four or eight causes an exception
                        // before a single pixel is changed.
                        throw new ApplicationException(String.Format("Connectivity type '{0}' is not suported.", this.Connectivity));
                }
            }

            #endregion

            #region 16 bpp

            else
            {
                // The 16-bit branch mirrors the 8-bit one, with 65535 as the ceiling and
                // ValueForegound16 as the starting value for the minimum.
                UInt16[,,] labels = (UInt16[,,])pictureLabels.Data;

                switch (this.Connectivity)
                {
                    case Connectivity.FourConnected:
                        {
                            // #1 First pass: iterative algorithm
                            //  1) The raster scan starts at picture[0, 0] and scans right, then down, as is done conventionally.
                            //  2) At each position, the top-id and left-id points are referred to as: north and west.
                            //  3) The scenarios are:
                            //      0) If point == 0, Break. 

                            //      1) Both are empty. Create a new component number and assign that number to the point. 
                            //      This new component will be the label, or minimum id, for any further UnionFind merging.
                            //          [0]
                            //          [X]

                            //      2) North (west) is empty. (OR VICE-VERSA) Assign the west (north) component number to the point.
                            //          [Yn]      [Yw]
                            //          [X ]       [X]

                            //      3) Neither is empty and they are the same. Assign the component number to the point.
                            //          [Yn][Yw]
                            //          [X ][X ]

                            //      4) Neither is empty and they are different. Assign the smaller component number to the point,
                            //      and UnionFind the pair.
                            //          [Y1][Y2]
                            //          [X ][X ]

                            for (Int32 i = 1; i < hp; i++)
                            {
                                for (Int32 j = 1; j < wp; j++)
                                {
                                    UInt16 labelActual = labels[0, i, j];
                                    if (labelActual == ValueBackground16)
                                        continue;

                                    UInt16 labelLeft = i > 1 ? labels[0, i - 1, j] : ValueBackground16;
                                    UInt16 labelRight = j > 1 ? labels[0, i, j - 1] : ValueBackground16;

                                    if (labelLeft == ValueBackground16 && labelRight == ValueBackground16) // occurrence (1)
                                    {
                                        // The count is checked before Add, so the set stops
                                        // growing before a label could exceed what the UInt16 cast
                                        // can hold.
                                        if (labelSet.Count == 65535)
                                            throw new ApplicationException(ExceptionForegroundOverflow);

                                        labelActual = (UInt16)labelSet.Add();
                                    }
                                    else
                                    {
                                        // Starting from 0xFFFF and taking the minimum over the
                                        // non-background neighbours yields the smallest neighbour
                                        // label. At least one neighbour is non-zero in this
                                        // branch.
                                        labelActual = ValueForegound16;
                                        if (labelLeft != ValueBackground16)
                                            labelActual = Math.Min(labelActual, labelLeft);
                                        if (labelRight != ValueBackground16)
                                            labelActual = Math.Min(labelActual, labelRight);

                                        if (labelLeft != ValueBackground16 && labelLeft != labelActual)
                                            labelSet.Union(labelActual, labelLeft);
                                        if (labelRight != ValueBackground16 && labelRight != labelActual)
                                            labelSet.Union(labelActual, labelRight);
                                    }

                                    labels[0, i, j] = labelActual;
                                }
                            }

                            break;
                        }

                    case Connectivity.EightConnected:
                        {
                            // #1 First pass: iterative algorithm
                            //  1) The raster scan starts at picture[0, 0] and scans right, then down, as is done conventionally.
                            //  2) At each position, the top-left-id, top-id, top-right-id and left-id points are referred to as.
                            //  3) The scenarios are:
                            //      0) If actual mask value == BACKGROUND, Break. 

                            //      1) All are empty. Create a new component number and assign that number to the actual point. 
                            //      This new component will be the label, or minimum id, for any further UnionFind merging.
                            //          [0][0][0]
                            //          [0][X]

                            //      2) TopLeft is different from all but Left, Top and TopRight, which are empty. 
                            //      (OR VICE-VERSA) Assign their component number to the actual one.
                            //          [YTl][0][0]      [Yl][0][0]      [0][Yt][0]      [0][0][Ytr]
                            //          [0  ][X][0]       [0][X]          [0][X][0]      [0][0][X  ]

                            //      3) Any different among TopLeft, TopRight, Left or Top, but the others are empty.
                            //      Assign the minimal TopLeft, TopRight, Left or Top component number to the actual one
                            //      and link the disjoint component sets.
                            //          [Yn][0][0]      [Yn][Yn][0]      [Yn][Yn][Yn]
                            //          [0 ][X][0]       [0 ][X ][0]      [0 ][X ][0 ]
                            //          
                            //      4) TopLeft, TopRight, Left and Top are different from one another.
                            //      Assign the minimal TopLeft, TopRight, Left or Top together to the actual one
                            //      and link the disjoint component sets.
                            //          [Ym][0][0]      [0][Ym][0]      [0][0][Ym]      [0][0][0 ]
                            //          [0 ][X][Yn]     [Yo][X][0 ]      [0][X][Yp]      [0][X][Yq]

                            for (Int32 i = 1; i < hp; i++)
                            {
                                for (Int32 j = 1; j < wp; j++)
                                {
                                    UInt16 labelActual = labels[0, i, j];
                                    if (labelActual == ValueBackground16)
                                        continue;

                                    UInt16 labelTopLeft = i > 1 && j > 1 ? labels[0, i - 1, j - 1] : ValueBackground16;
                                    UInt16 labelTop = i > 1 ? labels[0, i - 1, j] : ValueBackground16;
                                    UInt16 labelTopRight = i > 1 && j + 1 < wp ? labels[0, i - 1, j + 1] : ValueBackground16;
                                    UInt16 labelLeft = j > 1 ? labels[0, i, j - 1] : ValueBackground16;

                                    if (labelTopLeft == ValueBackground16 && labelTop == ValueBackground16
                                        && labelTopRight == ValueBackground16 && labelLeft == ValueBackground16) // occurrence (1)
                                    {
                                        // The same ceiling check as in the four-connected 16-bit
                                        // case, applied before a new label is added.
                                        if (labelSet.Count == 65535)
                                            throw new ApplicationException(ExceptionForegroundOverflow);

                                        labelActual = (UInt16)labelSet.Add();
                                    }
                                    else
                                    {
                                        labelActual = ValueForegound16;

                                        if (labelTopLeft != ValueBackground16)
                                            labelActual = Math.Min(labelActual, labelTopLeft);
                                        if (labelTop != ValueBackground16)
                                            labelActual = Math.Min(labelActual, labelTop);
                                        if (labelTopRight != ValueBackground16)
                                            labelActual = Math.Min(labelActual, labelTopRight);
                                        if (labelLeft != ValueBackground16)
                                            labelActual = Math.Min(labelActual, labelLeft);

                                        if (labelTopLeft != ValueBackground16 && labelTopLeft != labelActual)
                                            labelSet.Union(labelActual, labelTopLeft);
                                        if (labelTop != ValueBackground16 && labelTop != labelActual)
                                            labelSet.Union(labelActual, labelTop);
                                        if (labelTopRight != ValueBackground16 && labelTopRight != labelActual)
                                            labelSet.Union(labelActual, labelTopRight);
                                        if (labelLeft != ValueBackground16 && labelLeft != labelActual)
                                            labelSet.Union(labelActual, labelLeft);
                                    }

                                    labels[0, i, j] = labelActual;
                                }
                            }

                            break;
                        }

                    default:
                        throw new ApplicationException(String.Format("Connectivity type '{0}' is not suported.", this.Connectivity));
                }
            }

            #endregion

            // #2 Labeling
            Int32[] map;
            // GetMap turns the union-find result into a lookup table from provisional label to
            // final label, and also yields the region count. It must run after the first pass has
            // finished, because later unions can still merge labels that were assigned earlier.
            labelSet.GetMap(out map, out labelCount);
            if (bitDepth == BitDepth.Bpp8)
            {
                Byte[,,] labels = (Byte[,,])pictureLabels.Data;
                for (Int32 i = 1; i < hp; i++)
                {
                    for (Int32 j = 1; j < wp; j++)
                    {
                        // The pixel's provisional label is the index into the map. Background
                        // pixels index entry 0.
                        labels[0, i, j] = (Byte)map[labels[0, i, j]];
                    }
                }
            }
            else
            {
                UInt16[,,] labels = (UInt16[,,])pictureLabels.Data;
                for (Int32 i = 1; i < hp; i++)
                {
                    for (Int32 j = 1; j < wp; j++)
                    {
                        labels[0, i, j] = (UInt16)map[labels[0, i, j]];
                    }
                }
            }
        }

        #endregion

        #region CCL utilizing pixel neighbor masks

        /// <summary>
        /// Works like the other Compute overload, but a per-pixel byte mask in pictureNeighbors
        /// decides which of the four already-visited neighbours count as connected.
        /// pictureNeighbors must be a one-channel 8-bit picture, and it is indexed with the same
        /// coordinates as pictureLabels.
        /// </summary>
        public
        void Compute(ref SpatialPicture pictureLabels, SpatialPicture pictureNeighbors, out Int32 labelCount)
        {
            Checks.CheckPicture(pictureLabels, 1);
            Checks.CheckBitDepth(pictureLabels.BitDepth, BitDepth.Bpp8, BitDepth.Bpp16);
            Checks.CheckPicture(pictureNeighbors, 1, BitDepth.Bpp8);

            BitDepth bitDepth = pictureLabels.BitDepth;
            Int32 w = pictureLabels.Width;
            Int32 h = pictureLabels.Height;
            // The mask is read only at interior coordinates (1..h-2, 1..w-2). It has to cover at
            // least that area.
            Byte[,,] neighbors = (Byte[,,])pictureNeighbors.Data;

            Int32 wp = w - 1;
            Int32 hp = h - 1;

            // As in the other overload, the set is sized to the whole pixel value range.
            Int32 paletteSize = bitDepth == BitDepth.Bpp8 ? 256 : 65536;

            DisjointSet labelSet = new DisjointSet(paletteSize);
            // Element 0 is reserved for the background.
            labelSet.Add(); // background component

            #region 8 bpp

            if (bitDepth == BitDepth.Bpp8)
            {
                Byte[,,] labels = (Byte[,,])pictureLabels.Data;

                // #1 First pass: iterative algorithm
                //  1) The raster scan starts at picture[0, 0] and scans right, then down, as is done conventionally.
                //  2) At each position, the top-left-id, top-id, top-right-id and left-id points are referred to as.
                //  3) The scenarios are:
                //      0) If actual mask value == BACKGROUND, Break. 

                //      1) All are empty. Create a new component number and assign that number to the actual point. 
                //      This new component will be the label, or minimum id, for any further UnionFind merging.
                //          [0][0][0]
                //          [0][X]

                //      2) TopLeft is different from all but Left, Top and TopRight, which are empty. 
                //      (OR VICE-VERSA) Assign their component number to the actual one.
                //          [YTl][0][0]      [Yl][0][0]      [0][Yt][0]      [0][0][Ytr]
                //          [0  ][X][0]       [0][X]          [0][X][0]      [0][0][X  ]

                //      3) Any different among TopLeft, TopRight, Left or Top, but the others are empty.
                //      Assign the minimal TopLeft, TopRight, Left or Top component number to the actual one
                //      and link the disjoint component sets.
                //          [Yn][0][0]      [Yn][Yn][0]      [Yn][Yn][Yn]
                //          [0 ][X][0]       [0 ][X ][0]      [0 ][X ][0 ]
                //          
                //      4) TopLeft, TopRight, Left and Top are different from one another.
                //      Assign the minimal TopLeft, TopRight, Left or Top together to the actual one
                //      and link the disjoint component sets.
                //          [Ym][0][0]      [0][Ym][0]      [0][0][Ym]      [0][0][0 ]
                //          [0 ][X][Yn]     [Yo][X][0 ]      [0][X][Yp]      [0][X][Yq]

                for (Int32 i = 1; i < hp; i++)
                {
                    for (Int32 j = 1; j < wp; j++)
                    {
                        Byte labelActual = labels[0, i, j];
                        if (labelActual == ValueBackground8)
                            continue;

                        // different neighbor types according to pixel neighbors
                        PixelNeighbors neighborsActual = (PixelNeighbors)neighbors[0, i, j];

                        // A neighbour whose direction bit is clear is treated as background. It
                        // then neither provides a label nor takes part in a union, even if it is
                        // foreground. If the mask is all zero, every foreground pixel starts a new
                        // provisional label.
                        Byte labelTopLeft = (neighborsActual & PixelNeighbors.NorthWest) == PixelNeighbors.NorthWest && i > 1 && j > 1 ?
                            labels[0, i - 1, j - 1] : ValueBackground8;

                        Byte labelTop = (neighborsActual & PixelNeighbors.North) == PixelNeighbors.North && i > 1 ?
                            labels[0, i - 1, j] : ValueBackground8;

                        Byte labelTopRight = (neighborsActual & PixelNeighbors.NorthEast) == PixelNeighbors.NorthEast && i > 1 && j + 1 < wp ?
                            labels[0, i - 1, j + 1] : ValueBackground8;

                        Byte labelLeft = (neighborsActual & PixelNeighbors.West) == PixelNeighbors.West && j > 1 ?
                            labels[0, i, j - 1] : ValueBackground8;

                        if (labelTopLeft == ValueBackground8 && labelTop == ValueBackground8
                            && labelTopRight == ValueBackground8 && labelLeft == ValueBackground8) // occurrence (1)
                        {
                            // The count is checked before Add, so the set stops growing before the
                            // new label could overflow the Byte cast.
                            if (labelSet.Count == 0xFF)
                                throw new ApplicationException(ExceptionForegroundOverflow);

                            labelActual = (Byte)labelSet.Add();
                        }
                        else
                        {
                            // Starting from 0xFF and taking the minimum over the allowed,
                            // non-background neighbours yields the smallest such label.
                            labelActual = 0xFF;

                            if (labelTopLeft != ValueBackground8)
                                labelActual = Math.Min(labelActual, labelTopLeft);
                            if (labelTop != ValueBackground8)
                                labelActual = Math.Min(labelActual, labelTop);
                            if (labelTopRight != ValueBackground8)
                                labelActual = Math.Min(labelActual, labelTopRight);
                            if (labelLeft != ValueBackground8)
                                labelActual = Math.Min(labelActual, labelLeft);

                            // Only neighbours allowed by the mask are merged, so two touching
                            // regions stay separate when the mask excludes the direction between
                            // them.
                            if (labelTopLeft != ValueBackground8 && labelTopLeft != labelActual)
                                labelSet.Union(labelActual, labelTopLeft);
                            if (labelTop != ValueBackground8 && labelTop != labelActual)
                                labelSet.Union(labelActual, labelTop);
                            if (labelTopRight != ValueBackground8 && labelTopRight != labelActual)
                                labelSet.Union(labelActual, labelTopRight);
                            if (labelLeft != ValueBackground8 && labelLeft != labelActual)
                                labelSet.Union(labelActual, labelLeft);
                        }

                        // The label is written back immediately, so later pixels in the scan see
                        // it.
                        labels[0, i, j] = labelActual;

                    }
                }
            }

            #endregion

            #region 16 bpp

            else
            {
                UInt16[,,] labels = (UInt16[,,])pictureLabels.Data;
                for (Int32 i = 1; i < hp; i++)
                {
                    for (Int32 j = 1; j < wp; j++)
                    {
                        UInt16 labelActual = labels[0, i, j];
                        if (labelActual == ValueBackground16)
                            continue;

                        // The 16-bit branch applies the same direction mask as the 8-bit one.
                        PixelNeighbors neighborsActual = (PixelNeighbors)neighbors[0, i, j];

                        UInt16 labelTopLeft = (neighborsActual & PixelNeighbors.NorthWest) == PixelNeighbors.NorthWest && i > 1 && j > 1 ?
                            labels[0, i - 1, j - 1] : ValueBackground16;

                        UInt16 labelTop = (neighborsActual & PixelNeighbors.North) == PixelNeighbors.North && i > 1 ?
                            labels[0, i - 1, j] : ValueBackground16;

                        UInt16 labelTopRight = (neighborsActual & PixelNeighbors.NorthEast) == PixelNeighbors.NorthEast && i > 1 && j + 1 < wp ?
                            labels[0, i - 1, j + 1] : ValueBackground16;

                        UInt16 labelLeft = (neighborsActual & PixelNeighbors.West) == PixelNeighbors.West && j > 1 ?
                            labels[0, i, j - 1] : ValueBackground16;

                        if (labelTopLeft == ValueBackground16 && labelTop == ValueBackground16
                            && labelTopRight == ValueBackground16 && labelLeft == ValueBackground16) // occurrence (1)
                        {
                            // The same pre-Add check, here against the UInt16 range.
                            if (labelSet.Count == 65535)
                                throw new ApplicationException(ExceptionForegroundOverflow);

                            labelActual = (UInt16)labelSet.Add();
                        }
                        else
                        {
                            // Starting from 0xFFFF and taking the minimum over the allowed,
                            // non-background neighbours yields the smallest such label.
                            labelActual = ValueForegound16;

                            if (labelTopLeft != ValueBackground16)
                                labelActual = Math.Min(labelActual, labelTopLeft);
                            if (labelTop != ValueBackground16)
                                labelActual = Math.Min(labelActual, labelTop);
                            if (labelTopRight != ValueBackground16)
                                labelActual = Math.Min(labelActual, labelTopRight);
                            if (labelLeft != ValueBackground16)
                                labelActual = Math.Min(labelActual, labelLeft);

                            if (labelTopLeft != ValueBackground16 && labelTopLeft != labelActual)
                                labelSet.Union(labelActual, labelTopLeft);
                            if (labelTop != ValueBackground16 && labelTop != labelActual)
                                labelSet.Union(labelActual, labelTop);
                            if (labelTopRight != ValueBackground16 && labelTopRight != labelActual)
                                labelSet.Union(labelActual, labelTopRight);
                            if (labelLeft != ValueBackground16 && labelLeft != labelActual)
                                labelSet.Union(labelActual, labelLeft);
                        }

                        labels[0, i, j] = labelActual;
                    }
                }
            }

            #endregion

            // #2 Labeling
            Int32[] map;
            // The map is built only after the whole first pass, so unions found late still reach
            // pixels labelled early.
            labelSet.GetMap(out map, out labelCount);
            if (bitDepth == BitDepth.Bpp8)
            {
                Byte[,,] labels = (Byte[,,])pictureLabels.Data;
                for (Int32 i = 1; i < hp; i++)
                {
                    for (Int32 j = 1; j < wp; j++)
                    {
                        // Provisional labels are replaced with their consecutive final labels, and
                        // only for interior pixels.
                        labels[0, i, j] = (Byte)map[labels[0, i, j]];
                    }
                }
            }
            else
            {
                UInt16[,,] labels = (UInt16[,,])pictureLabels.Data;
                for (Int32 i = 1; i < hp; i++)
                {
                    for (Int32 j = 1; j < wp; j++)
                    {
                        labels[0, i, j] = (UInt16)map[labels[0, i, j]];
                    }
                }
            }

            return;
        }

        #endregion
    }
}
