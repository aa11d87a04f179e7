using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Core;

namespace CalneDor.Stitching
{
  /// <summary>
  /// Represents a rectangular grid-based structure of mosaic components and their connections.
  /// </summary>
  public sealed class GridMosaicStructure : MosaicStructure
  {
    /// <summary>
    /// The number of grid columns. (# of columns = Nx)
    /// </summary>
    private readonly Int32 _columns;

    /// <summary>
    /// The mosaic nodes indices grid. 2D array of Nx*Ny integers.
    /// </summary>
    private readonly Int32[,] _nodeIndicesGrid;

    /// <summary>
    /// The number of grid rows. (# of rows = Ny)
    /// </summary>
    private readonly Int32 _rows;

    /// <summary>
    /// The number of grid columns. (# of columns = Nx)
    /// </summary>
    public Int32 Columns
    {
      get { return _columns; }
    }

    /// <summary>
    /// Gets the grid of mosaic nodes indices.
    /// </summary>
    public Int32[,] NodeIndicesGrid
    {
      get { return _nodeIndicesGrid; }
    }

    /// <summary>
    /// The number of grid rows. (# of rows = Ny)
    /// </summary>
    public Int32 Rows
    {
      get { return _rows; }
    }
    #region Construction/destruction

    private GridMosaicStructure(IEnumerable<Pair> pairs, IList<Pair> columnRowBorders, Int32[,] nodesGrid)
      : base(pairs, columnRowBorders)
    {
      _rows = nodesGrid.GetLength(0);
      _columns = nodesGrid.GetLength(1);
      _nodeIndicesGrid = nodesGrid;
    }
    #endregion

    /// <summary>
    /// Creates a sub-grid of the current mosaic structure. A sub-grid is a region of the grid of the mosaic structure. The sub-grid is
    /// created by extracting the specified number of rows and columns starting from the specified starting row and column.
    /// </summary>
    /// <remarks>
    /// <para>
    /// It is the caller's responsibility to ensure that the starting row and column are within the valid range of the grid, and 
    /// that the number of rows and columns requested for the subgrid is within the valid range based on the starting row and column.
    /// </para>
    /// </remarks>
    /// <param name="row">The starting row index.</param>
    /// <param name="column">The starting column index.</param>
    /// <param name="rowsSubGrid">Number of rows in the sub-grid.</param>
    /// <param name="columnsSubGrid">Number of columns in the sub-grid.</param>
    /// <returns>
    /// A new instance of <see cref="GridMosaicStructure"/> representing the sub-grid.
    /// </returns>
    public GridMosaicStructure SubGrid(Int32 row, Int32 column, Int32 rowsSubGrid, Int32 columnsSubGrid)
    {
      Checks.CheckBounds(row, 0, _rows - 1);
      Checks.CheckBounds(column, 0, _columns - 1);
      Checks.CheckTrue(rowsSubGrid > 0);
      Checks.CheckTrue(columnsSubGrid > 0);
      Checks.CheckTrue(row + rowsSubGrid <= _rows);
      Checks.CheckTrue(column + columnsSubGrid <= _columns);

      Int32[,] newNodesGrid = new Int32[rowsSubGrid, columnsSubGrid];

      // r and mr advance together, so sub-grid cell [r, c] takes source cell [row + r, column +
      // c]; the checks above keep mr and mc inside the source grid.
      for (Int32 r = 0, mr = row; r < rowsSubGrid; r++, mr++)
      {
        for (Int32 c = 0, mc = column; c < columnsSubGrid; c++, mc++)
        {
          newNodesGrid[r, c] = _nodeIndicesGrid[mr, mc];
        }
      }

      // Pairs and border links are rebuilt from the copied indices, so links that crossed the cut
      // edge are dropped from the sub-grid.
      return CreateFromIndices(newNodesGrid);
    }

    #region Factory methods

    /// <summary>
    /// Creates the specified grid of mosaic nodes.
    /// </summary>
    /// <param name="nodesGrid">The grid of mosaic nodes indices.</param>
    /// <returns><see cref="GridMosaicStructure"/></returns>
    internal static GridMosaicStructure CreateFromIndices(Int32[,] nodesGrid)
    {
      Checks.CheckNotNull(nodesGrid);

      List<Pair> pairs = new List<Pair>();

      for (Int32 row = 0, rows = nodesGrid.GetLength(0); row < rows; row++)
      {
        for (Int32 col = 0, cols = nodesGrid.GetLength(1); col < cols; col++)
        {
          Int32 mainElement = nodesGrid[row, col];

          // A value of -1 marks an empty cell, and it takes part in no overlap pair as either end.
          if (mainElement != -1 && // is present
              col < cols - 1) // is not the last column
          {
            Int32 rightElement = nodesGrid[row, col + 1];
            if (rightElement != -1)
            {
              // Each present cell is linked only to its right and bottom neighbours, so every
              // adjacent pair is added once. A full 2x3 grid gives 4 horizontal and 3 vertical
              // pairs.
              Pair pair = new Pair(mainElement, rightElement, PairDirection.HorizontalRight);
              pairs.Add(pair);
            }
          }

          if (mainElement != -1 && // is present
              row < rows - 1) // is not the last row
          {
            Int32 bottomElement = nodesGrid[row + 1, col];
            if (bottomElement != -1)
            {
              Pair pair = new Pair(mainElement, bottomElement, PairDirection.VerticalBottom);
              pairs.Add(pair);
            }
          }
        }
      }

      // Border links form a chain that visits every cell: along row 0, then for each later row
      // down from its first cell and across it. An R x C grid gives (C - 1) + (R - 1) * C links,
      // so R * C - 1 in all.
      List<Pair> columnRowPairs = new List<Pair>();

      // Horizontal direction
      Int32 numCols = nodesGrid.GetLength(1);
      // Row 0 is linked left to right before any vertical link, so the chain starts at cell [0,
      // 0].
      for (Int32 col = 1; col < numCols; col++)
      {
        columnRowPairs.Add(
          new Pair(nodesGrid[0, col - 1],
                   nodesGrid[0, col],
                   PairDirection.HorizontalRight));
      }

      // Vertical direction

      Int32 numRows = nodesGrid.GetLength(0);
      for (Int32 row = 1; row < numRows; row++)
      {
        // Each new row is reached only through column 0, from the first cell of the row above.
        columnRowPairs.Add(
          new Pair(nodesGrid[row - 1, 0],
                   nodesGrid[row, 0],
                   PairDirection.VerticalBottom));
        
        Int32 numColumns = nodesGrid.GetLength(1);
        // After the vertical step the chain runs across the rest of the current row.
        for (Int32 col = 1; col < numColumns; col++)
        {
          columnRowPairs.Add(
            new Pair(nodesGrid[row, col - 1],
                     nodesGrid[row, col],
                     PairDirection.HorizontalRight));
        }
      }

      GridMosaicStructure newMosaicStructure = new GridMosaicStructure(pairs, columnRowPairs, nodesGrid);

      return newMosaicStructure;
    }

    /// <summary>
    /// Create a grid of elements, arranging them in two possible ways: <br/>
    /// &nbsp;- Horizontal: starting from left corner and proceeding to the right side<br/>
    /// &nbsp;- Vertical: starting from top and proceeding to the bottom<br/>
    /// </summary>
    /// <param name="columns">Number of grid columns.</param>
    /// <param name="rows">Number of grid rows.</param>
    /// <param name="orientation">The grid's orientation.</param>
    internal static GridMosaicStructure CreateSequential(Int32 columns, Int32 rows, GridOrientation orientation)
    {
      Checks.CheckTrue(columns > 0);
      Checks.CheckTrue(rows > 0);

      // The first dimension is sized by columns and the second by rows, and both loops below index
      // it in that order.
      Int32[,] elementsGrid = new Int32[columns, rows];

      // 0 1 2
      // 3 4 5
      // 6 etc.

      Int32 currentElement = 0;
      switch (orientation)
      {
        case GridOrientation.Horizontal:
          {
            // Numbers run left to right and then top to bottom, so with 3 per line cell [1, 0]
            // holds 3.
            for (Int32 row = 0; row < columns; row++)
            {
              for (Int32 col = 0; col < rows; col++)
              {
                elementsGrid[row, col] = currentElement;
                currentElement++;
              }
            }
          }
          break;
        case GridOrientation.Vertical:
          {
            // Build grid as following:
            // 0 3 6 
            // 1 4 7 
            // 2 5 8
            // etc.

            for (Int32 row = 0; row < rows; row++)
            {
              for (Int32 col = 0; col < columns; col++)
              {
                // The second index stays fixed while the first runs through every value, so
                // consecutive numbers fill one line of the second index. This gives the
                // column-first layout in the comment above.
                elementsGrid[col, row] = currentElement;
                currentElement++;
              }
            }
          }
          break;
        default:
          // Any orientation other than Horizontal or Vertical is rejected.
          throw new ApplicationException(String.Format(ResourceStrings.ErrorUnsupportedGridOrientation, orientation));
      }

      return CreateFromIndices(elementsGrid);
    }
    #endregion

  }
}
