using System.Collections;
using System.Windows.Forms;

namespace AdminConsole.Forms
{
    // Sorts tree nodes by the length of their text.
    public class NodeSorter : IComparer
    {
        // Compare the text length first, then the text itself.
        public int Compare(object x, object y)
        {
            TreeNode tx = x as TreeNode;
            TreeNode ty = y as TreeNode;
            // Null or non-TreeNode items compare equal to everything.
            if (tx == null || ty == null) return 0;

            // Lengths are non-negative, so subtracting cannot overflow.
            if (tx.Text.Length != ty.Text.Length)
                return tx.Text.Length - ty.Text.Length;

            return string.CompareOrdinal(tx.Text, ty.Text);
        }
    }
}
