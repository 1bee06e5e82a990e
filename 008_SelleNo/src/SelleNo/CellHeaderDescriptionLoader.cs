/*
 * Keeps the ordered list of attribute descriptors the grid uses for its columns. The constructor
 * puts a placeholder descriptor named "*" at index 0. The public methods take positions counted
 * from the first real descriptor and add one before indexing. Each change made through these
 * methods renumbers the IDs of the visible descriptors to match their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;




namespace SelleNo
{
    /// <summary>
    /// Über diese Klasse sollte die Grid Control sein Wissen beziehen, wie die ATEs dargestellt werden sollen!
    /// </summary>
    public class CellHeaderDescriptionLoader
    {
         public CellHeaderDescriptionLoader()
        {
            AtteDesc desc = new AtteDesc();
            desc.PitAttributeName = "*";
            desc.DisplayName = "*";
            DescriptorList.Add(desc);
        }

        
        public List<AtteDesc> DescriptorList = new List<AtteDesc>();


        // Ein kleiner Stunt wegen der Ersten Spalte, die auch ausgeblendet werden kann!
        public List<AtteDesc> GetVisibleDescriptorList()
        {
             List<AtteDesc> ret = new List<AtteDesc>();
            // Starts at 1 to skip the placeholder; each call builds a new list, but it holds the
            // same descriptor objects.
            for (int i = 1; i < DescriptorList.Count; i++)
            {
                ret.Add(DescriptorList[i]);
            }
            return ret;
        
        }


        public void AddDescriptor(AtteDesc ad)
        {
            if (ad == null) return;
            DescriptorList.Add(ad);
            ReOrderList();
        }

        public void RemoveDescription(int pos)
        {

            // Example: pos 0 removes index 1, the first visible descriptor; negative or too-large
            // positions are ignored.
            pos++;
            if ((pos > 0) && (pos < DescriptorList.Count))
            {
                DescriptorList.RemoveAt(pos);
                ReOrderList();
            }
        }
        public void MoveDescription(int oldPos, int newPos)
        {
            
            AtteDesc dMove = null;
            AtteDesc dOther = null;
           
            // +1 wegen der ersten Spalte
            oldPos++;
            newPos++;

            if ((oldPos > 0) && (oldPos < DescriptorList.Count))
                dMove = DescriptorList[oldPos];
            if ((newPos > 0) && (newPos < DescriptorList.Count))
                dOther = DescriptorList[newPos];
            // The entries are swapped, not shifted: moving 0 to 2 exchanges indexes 1 and 3, and
            // if either position is out of range nothing changes.
            if ((dMove == null) || (dOther == null)) return;

            DescriptorList[newPos] = dMove;
            DescriptorList[oldPos] = dOther;

           
            ReOrderList();
           
        }

        private void ReOrderList()
        {
            // Sets IDs 0 to n-1 through the shared references; the placeholder keeps its own ID.
            for (int i = 0; i < GetVisibleDescriptorList().Count; i++)
            {
                GetVisibleDescriptorList()[i].ID = i;
            }
            
        }


    }
}
