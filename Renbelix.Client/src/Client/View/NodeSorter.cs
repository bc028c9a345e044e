using System;
using System.Windows.Forms;
using Renbelix.Client.Doc;
using System.Collections;

namespace Renbelix.Client.View
{
    /// <summary>
    /// This class is an implementation of the 'IComparer' interface.
    /// </summary>
    public class NodeSorter : IComparer 
    {
        // Specifies the column to be sorted
        private string columnToSort;
        
        // Specifies the order in which to sort (i.e. 'Ascending').
        private SortOrder orderOfSort;

        /// <summary>
        /// Class constructor.  Initializes various elements
        /// </summary> 
        public NodeSorter()
        {
            // Null means no property has been chosen; Compare reads it only when Order is not
            // None.
            columnToSort = null;
            
            // Initialize the sort order to 'none'
            orderOfSort = SortOrder.None;
        }

       
        /// <summary>
        /// This method compares two items and returns the compared value
        /// </summary> 
        public int Compare(object x, object y)
        {
            
            // With Order None every pair compares equal, so a sort leaves no defined order and the
            // property is never read.
            if(Order == SortOrder.None) return 0;

            //Cast the provided list view objects to node objects.
            ENode n1 = (ENode)((ListViewItem)x).Tag;
            // Both items must be ListViewItems whose Tag is an ENode, or the casts throw
            // InvalidCastException.
            ENode n2 = (ENode)((ListViewItem)y).Tag;

            // Compare the two items
            IComparable a = (IComparable)n1[columnToSort];
            // The property value must implement IComparable; a null value on the left side throws
            // when CompareTo is called.
            IComparable b = (IComparable)n2[columnToSort];
            int compareResult = a.CompareTo(b);
            
            // Calculate correct return value based on object comparison
            if (Order == SortOrder.Descending)
            {
                // Descending just negates the ascending result, so equal values still return 0.
                return -compareResult;
            }
            else
            {
                return compareResult;
            }
        }

        /// <summary>
        /// The property to sort the list with.
        /// </summary>
        public string SortProperty
        {
            get { return columnToSort;}
            set { columnToSort = value;}
        }

        /// <summary>
        /// The order in which to sort the list.
        /// </summary>
        public SortOrder Order
        {
            get { return orderOfSort;}
            set { orderOfSort = value;}
        }
    }
}
