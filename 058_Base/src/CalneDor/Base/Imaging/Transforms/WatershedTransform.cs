using System.Collections.Generic;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;

namespace CalneDor.Base.Imaging.Transforms
{
    /// <summary>
    /// Implements the watershed transformation of single-plane 8-bit pictures.
    /// </summary>
    public sealed class WatershedTransform
    {
        // Marker for a queue position
        private const int QueuePosition = int.MaxValue;

        // Marker for a watershed
        private const int Watershed = int.MaxValue - 1;

        /// <summary>
        /// Verifies the license at type construction.
        /// This ensures that if at least one type of this assembly is used, the license will be verified by the system.
        /// This one varies, as this is the safeguard to ensure that only members licensed for the transform type may be used.
        /// </summary>
        static WatershedTransform()
        {
            // Check the license for transforms.
            Licensing.Checks.CheckLicense(60);
        }

        /// <summary>
        /// Computes the watershed transformation.
        /// </summary>
        /// <param name="inputPicture">The image to be processed. This picture must have a single plane and must have an 8-bit channel depth.</param>
        /// <param name="labels">The label computed for each pixel of the picture.</param>
        /// <param name="labelCount">The number of labels computed.</param>
        public void Compute(SpatialPicture inputPicture, out int[,] labels, out int labelCount)
        {
            // Checks for the validity of arguments
            Checks.CheckPicture(inputPicture, 1, BitDepth.Bpp8);

            // Obtains the dimensions of the input picture.
            int width = inputPicture.Width;
            // Label values are 0, 1, 2 and so on; the two markers sit at the top of the int range,
            // so they never collide with a real label.
            int height = inputPicture.Height;
            // Largest valid x and y, used to keep neighbor lookups inside the picture.
            int width1 = width - 1;
            int height1 = height - 1;

            // Obtains the raw data 
            byte[,,] inputData = (byte[,,])inputPicture.Data;

            // Initialization phase.
            {
                // Every pixel appears exactly once in the sorted array, so its length equals the
                // pixel count.
                int numberOfPixels = width * height;

                // First, the histogram will be computed.
                int[] histogram = new int[256];
                // Then, the pixels are iterated to find out the count of each intensity value.
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        byte i = inputData[0, y, x];
                        // With 8-bit pixels there are exactly 256 intensity levels.
                        histogram[i]++;
                    }

                // An array of 256 elements will hold the start index of the pixels of each intensity value.
                int[] bucketStart = new int[256];
                // The first element must hold the zero value.
                bucketStart[0] = 0;
                // bucketStart keeps each bucket's first index for the flooding phase, while
                // bucketCopy advances as pixels are placed.
                int[] bucketCopy = new int[256];
                // Example: histogram [2, 0, 3, ...] gives bucket starts 0, 2, 2, 5, ...
                bucketCopy[0] = 0;
                // Iterates over the histogram and sets the indices of the buckets (that is, describes the distribution of equal valued pixels).
                for (int i = 1; i < 256; i++)
                    bucketCopy[i] = bucketStart[i] = bucketStart[i - 1] + histogram[i - 1];

                // Then the input image is sorted according to the intensity values.
                PixelCoordinate[] sorted = new PixelCoordinate[numberOfPixels];
                // Iterates over the image.
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        // Obtains the current byte value
                        byte i = inputData[0, y, x];
                        // Calculates the index in the buffer of sorted pixel positions.
                        sorted[bucketCopy[i]] = new PixelCoordinate(x, y);

                        // Increments this bucket's index.
                        bucketCopy[i]++;
                    }

                // Initializes the label image with special undefined constants.
                labels = new int[height, width];
                // Every pixel starts as QueuePosition, which means not yet labeled.
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        labels[y, x] = WatershedTransform.QueuePosition;

                // Iteration phase: processes the intensity values in ascending order.
                int label = 0; // The number of labels assigned so far; this will grow as new basins are detected.
                // Lower intensities are flooded first, so a higher pixel can take a label from a
                // lower neighbor that was already labeled.
                for (int intensity = 0; intensity < 256; intensity++)
                {
                    // If this bucket is empty, choose another one.
                    numberOfPixels = histogram[intensity];
                    // The pixel count is reused here as the size of the current bucket.
                    if (numberOfPixels == 0)
                        continue;

                    // Obtains the starting index of the current bucket.
                    int start = bucketStart[intensity];

                    // Here the queue of pixels of the current intesity value is created.
                    Queue<PixelCoordinate> queue = new Queue<PixelCoordinate>(numberOfPixels);
                    // Pixels of one intensity keep row-major order within their bucket.
                    for (int pixel = 0; pixel < numberOfPixels; pixel++)
                        queue.Enqueue(sorted[start + pixel]);

                    // Declares a queue for the pixels without labeled neighbors and a stack for the labels to be assigned.
                    Queue<PixelCoordinate> queue1 = new Queue<PixelCoordinate>(numberOfPixels);
                    // Labels are collected and written only after the whole bucket has been
                    // scanned, so pixels of this level never take labels from one another in this
                    // pass.
                    Stack<PendingLabel> pendingLabels = new Stack<PendingLabel>(numberOfPixels);

                    #region Plateau checking

                    // The scan is repeated until no more pixels of this level take a label, so labels spread across plateaus.
                    bool labeledAny;
                    do
                    {
                    // While there are pixels to process, extract new pixels that have certain neighbors
                    while (queue.Count != 0)
                    {
                        // The neighbors are checked in the order top, left, right, bottom, and the
                        // first labeled one decides the pixel's label.
                        PixelCoordinate p = queue.Dequeue();
                        int x = p.X;
                        int y = p.Y;
                        int x_l = x - 1; // One to the left
                        int x_g = x + 1; // One to the right
                        int y_u = y - 1; // One to the top
                        int y_d = y + 1; // One to the bottom

                        // Whether there is a neighbor that is labeled (if so, the point at hand will be labeled as well)
                        bool hasLabeledNeighbour = false;

                        // The label of the neighbor
                        int j = 0;

                        // Checks the neighbors (4-connectedness) for an already labeled one.
                        // Watch for image boundaries.

                        // This one is to the top of the current pixel.
                        if (y > 0)
                        {
                            // Obtains the label of the top pixel.
                            j = labels[y_u, x];

                            // Checks whether the top pixel is already labeled.
                            if (j != WatershedTransform.QueuePosition)
                            {
                                // Remembers the label to be given to the current pixel.
                                pendingLabels.Push(new PendingLabel(x, y, j));

                                // Mark the pixel as labeled
                                hasLabeledNeighbour = true;
                            }
                        }

                        // This one is to the left of the current pixel.
                        if (!hasLabeledNeighbour && x > 0)
                        {
                            // Obtains the label of the left pixel.
                            j = labels[y, x_l];

                            // Checks whether the left pixel is already labeled.
                            if (j != WatershedTransform.QueuePosition)
                            {
                                // Remembers the label to be given to the current pixel.
                                pendingLabels.Push(new PendingLabel(x, y, j));

                                // Mark the pixel as labeled
                                hasLabeledNeighbour = true;
                            }
                        }

                        // This one is to the right of the current pixel.
                        if (!hasLabeledNeighbour && x < width1)
                        {
                            // Obtains the label of the right pixel.
                            j = labels[y, x_g];

                            // Checks whether the right pixel is already labeled.
                            if (j != WatershedTransform.QueuePosition)
                            {
                                // Remembers the label to be given to the current pixel.
                                pendingLabels.Push(new PendingLabel(x, y, j));

                                // Mark the pixel as labeled
                                hasLabeledNeighbour = true;
                            }
                        }

                        // This one is to the bottom of the current pixel.
                        if (!hasLabeledNeighbour && y < height1)
                        {
                            // Obtains the label of the bottom pixel.
                            j = labels[y_d, x];

                            // Checks whether the bottom pixel is already labeled.
                            if (j != WatershedTransform.QueuePosition)
                            {
                                // Remembers the label to be given to the current pixel.
                                pendingLabels.Push(new PendingLabel(x, y, j));

                                // Mark the pixel as labeled
                                hasLabeledNeighbour = true;
                            }
                        }

                        // If none of the neighboring pixels is labeled, enqueue the pixel to the queue of unprocessed nodes. It will be considered at the 'Smallest Plateau Checking' phase.
                        if (!hasLabeledNeighbour)
                            queue1.Enqueue(p);
                    }

                    // Swaps both queues
                    Queue<PixelCoordinate> aux = queue;
                    // Unlabeled pixels become the working queue, and the emptied queue is reused
                    // for the flood fill.
                    queue = queue1;
                    queue1 = aux;
                    // Writing the labels here, after the scan, means the result does not depend on
                    // where a pixel sits in the bucket.
                    labeledAny = pendingLabels.Count != 0;
                    while (pendingLabels.Count != 0)
                    {
                        PendingLabel s = pendingLabels.Pop();
                        labels[s.Y, s.X] = s.Label;
                    }
                    }
                    while (labeledAny && queue.Count != 0);

                    #endregion

                    // This implements the following description:
                    /* 3: smallest plateau checking
                     * (the remaining pixels of the plateau are marked
                     * for flooding)
                     */

                    foreach (PixelCoordinate pos in queue)
                        labels[pos.Y, pos.X] = WatershedTransform.Watershed;

                    // While there are pixels to process, extract new pixels that have certain neighbors
                    while (queue.Count != 0)
                    {
                        // This implements the following description:
                        /* 4: flooding and labelling
                         * dequeue a pixel p;
                         * if p is marked for flooding then
                         * { 
                         *   set p so that it is labelled by k_h;
                         *   enqueue p;
                         *   while queue is not empty do
                         *   { 
                         *     dequeue a pixel r;
                         *     for each neighbor q of r
                         *     { 
                         *       if q is marked for flooding then 
                         *       { 
                         *         set q so that it is labelled by k_h;
                         *         enqueue q;
                         *       } 
                         *     }
                         *   } 
                         *   increase k_h by one;
                         * } 
                         */
                        PixelCoordinate p1 = queue.Dequeue();
                        // Each remaining pixel starts a new basin only if the fill from an earlier
                        // pixel has not reached it.
                        int x = p1.X;
                        int y = p1.Y;
                        int x_l = x - 1; // One to the left
                        int x_g = x + 1; // One to the right
                        int y_u = y - 1; // One to the top
                        int y_d = y + 1; // One to the bottom
                        // The fill only spreads through pixels marked Watershed, meaning unlabeled
                        // pixels of this same intensity.
                        int j;

                        // Pixels already labeled by an earlier fill in this level are skipped.
                        if (labels[y, x] == WatershedTransform.Watershed)
                        {
                            // The pixel is labeled before it is enqueued, so no pixel enters the
                            // fill queue twice.
                            labels[y, x] = label;

                            // Breadth-first fill over the 4-connected plateau of this level.
                            queue1.Enqueue(new PixelCoordinate(x, y));
                            while (queue1.Count != 0)
                            {
                                p1 = queue1.Dequeue();
                                x = p1.X;
                                y = p1.Y;
                                x_l = x - 1; // One to the left
                                x_g = x + 1; // One to the right
                                y_u = y - 1; // One to the top
                                y_d = y + 1; // One to the bottom
                                // The fill reuses x and y for the dequeued pixel, replacing the
                                // values of the seed pixel.
                                j = 0;

                                // Check the "surrounding" for this point (4-connectedness).
                                if (y > 0)
                                {
                                    j = labels[y_u, x];
                                    if (j == WatershedTransform.Watershed)
                                    {
                                        // Only neighbors still marked Watershed are taken, so
                                        // pixels of other levels or of finished basins keep their
                                        // labels.
                                        labels[y_u, x] = label;

                                        queue1.Enqueue(new PixelCoordinate(x, y_u));
                                    }
                                }

                                if (x > 0)
                                {
                                    j = labels[y, x_l];
                                    if (j == WatershedTransform.Watershed)
                                    {
                                        labels[y, x_l] = label;

                                        queue1.Enqueue(new PixelCoordinate(x_l, y));
                                    }
                                }

                                if (x < width1)
                                {
                                    j = labels[y, x_g];
                                    if (j == WatershedTransform.Watershed)
                                    {
                                        labels[y, x_g] = label;

                                        queue1.Enqueue(new PixelCoordinate(x_g, y));
                                    }
                                }

                                if (y < height1)
                                {
                                    j = labels[y_d, x];
                                    if (j == WatershedTransform.Watershed)
                                    {
                                        labels[y_d, x] = label;

                                        queue1.Enqueue(new PixelCoordinate(x, y_d));
                                    }
                                }
                            }

                            // Next!
                            label++;
                        }
                    }
                }

                // Returns the number of labels computed.
                labelCount = label;
            }
        }

        /// <summary>
        /// Defines the position of a pixel.
        /// </summary>
        private struct PixelCoordinate
        {
            /// <summary>
            /// The X coordinate of the pixel.
            /// </summary>
            public readonly int X;

            /// <summary>
            /// The Y coordinate of the pixel.
            /// </summary>
            public readonly int Y;

            /// <summary>
            /// Initializes a new instance of the <see cref="PixelCoordinate"/> struct.
            /// </summary>
            /// <param name="x">The X coordinate of the pixel.</param>
            /// <param name="y">The Y coordinate of the pixel.</param>
            public PixelCoordinate(int x, int y)
            {
                // Holds only a position; the pixel's intensity is implied by the bucket it is
                // stored in.
                X = x;
                Y = y;
            }
        }

        /// <summary>
        /// Defines a labeled pixel.
        /// </summary>
        private struct PendingLabel
        {
            /// <summary>
            /// The X coordinate of the pixel.
            /// </summary>
            public readonly int X;

            /// <summary>
            /// The Y coordinate of the pixel.
            /// </summary>
            public readonly int Y;

            /// <summary>
            /// The numeric label of the pixel.
            /// </summary>
            public readonly int Label;

            /// <summary>
            /// Initializes a new instance of the <see cref="PendingLabel"/> struct.
            /// </summary>
            /// <param name="x">The X coordinate of the pixel to be marked.</param>
            /// <param name="y">The Y coordinate of the pixel to be marked.</param>
            /// <param name="label">The numeric label to be given to the pixel.</param>
            public PendingLabel(int x, int y, int label)
            {
                // Records a label to be written after the scan, with the label taken from a
                // neighbor.
                this.X = x;
                this.Y = y;
                this.Label = label;
            }
        }
    }
}
