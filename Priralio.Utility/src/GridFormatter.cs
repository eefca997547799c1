using System;
using UnityEngine;

namespace Priralio.Utility
{
    public class GridFormatter : MonoBehaviour
    {
        /// <summary>
        /// Calculates the optimal number of rows (n1) and columns (n2) to fit N elements as closely as possible.
        /// </summary>
        /// <param name="n">Total number of elements to fit in the grid.</param>
        /// <returns>A tuple containing the optimal number of rows (n1) and columns (n2) to fit the elements.</returns>
        public static (int n1, int n2) GetOptimalGrid(int n)
        {
            // Calculate the initial square dimensions
            int n1 = (int)Math.Sqrt(n);
            // Starts from the floor of the square root, e.g. n=5 gives 2x2 and n=7 gives 2x2.
            int n2 = n1;

            // Start with a square grid and adjust until the grid fits all elements
            while (n1 * n2 < n)
            {
                // If the area (n1 * n2) is less than the number of elements (n),
                // adjust the dimensions of the grid to make it larger.
                
                // If n2 is smaller than or equal to n1, make the columns (n2) larger
                if (n1 >= n2)
                    n2++;
                else
                    n1++;
            }

            // Return the calculated grid dimensions (n1 and n2)
            // The tuple contains the number of rows (n1) and columns (n2)
            // This grid should be as close to a perfect square as possible for the given number of elements.
            return (n1, n2);
        }

        /// <summary>
        /// Explanation:
        /// 
        /// 1. **Purpose of the Method**: 
        ///    This method determines the optimal number of rows (n1) and columns (n2) 
        ///    to arrange `n` elements in a grid. The grid should be as square as possible 
        ///    to ensure a balanced arrangement.
        /// 
        /// 2. **Square Root Calculation**:
        ///    The method begins by calculating the square root of `n` 
        ///    to approximate a square grid. This square root serves as the initial 
        ///    dimensions for both the rows (n1) and columns (n2).
        /// 
        /// 3. **Adjusting the Grid Dimensions**:
        ///    The method ensures that the product of the dimensions (n1 * n2) 
        ///    is at least `n`. If the product is less than `n`, 
        ///    the method adjusts the grid dimensions by either increasing n1 (rows) 
        ///    or n2 (columns) incrementally until the grid can fit all `n` elements. 
        ///    This process continues until the area of the grid meets or exceeds `n`.
        /// 
        /// 4. **Return Value** *
        ///    Once the method determines the optimal grid dimensions, 
        ///    it returns these values (n1 and n2) as a tuple. 
        ///    The tuple contains the optimal number of rows and columns to best 
        ///    fit the `n` elements in a grid.
        /// 
        /// 5. **Final Result**
        ///    The returned grid dimensions will be the closest square-like grid 
        ///    (in terms of dimensions) to fit `n` elements, ensuring that the 
        ///    grid area is as close as possible to the number of elements.
        /// </summary>

    }
}
