/*
 * Keeps elements sorted by an integer ID read from each element's GetElementSortID when it is
 * added. Elements sit in a CPtrList in insertion order, and a parallel List of SortedNode entries,
 * ordered by ID, points at those nodes, so GetNth and RemoveNth take ranks in ID order and ID
 * lookups are binary searches. count mirrors the entry count, and the two flags record edits and
 * handed-out elements until ClearChangedFlags resets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

    
namespace NorbeRo
{
    /// <summary>
    /// Base for stored elements; subclasses override GetElementSortID, and any that do not all
    /// share the ID -99.
    /// </summary>
    public class SortElement
    {
        public virtual int GetElementSortID() //virtual
        {
            return -99;        //must impliment GetElementSortID
        }

    }

    public class SortedNode
    {
        public LinkedListNode<SortElement> pNode;		//needed for linked list
        /// <summary>
        /// The ID as read at insertion; a later change to the element's ID does not move its entry.
        /// </summary>
        public int ID;				                //unique id that is used for sorting
    }

    public class QuickPtrList
    {
        public int count;             //number of items in list, needed because cant get count from CPtrList while list is being accessed - ie worker threads

        public bool m_bListChanged;     //times when changes can happen
        public bool m_bListMaybeChanged;        //every time list is accessed in case a property is changed

        private CPtrList<SortElement> m_nodeList = new CPtrList<SortElement>();
        private List<SortedNode> m_sortedList = new List<SortedNode>();	// a list of SortedNodes

        public QuickPtrList()
        {
        }

        /// <summary>
        /// Re-adds each source element through AddToList, so the copy has its own nodes and entries
        /// while referring to the same element objects, and each ID is read again.
        /// </summary>
        public QuickPtrList(QuickPtrList src)
        {
            for (int i = 0; i < src.m_sortedList.Count; i++)
                AddToList(src.m_sortedList[i].pNode.Value);    // own nodes, so the copy can remove
            count = src.count;
            m_bListChanged = src.m_bListChanged;
            m_bListMaybeChanged = src.m_bListMaybeChanged;
        }

        public void ClearChangedFlags()
        {
            m_bListChanged = false;
            m_bListMaybeChanged = false;
        }

        public int Count()
        {
            return count;
        }

        /// <summary>
        /// On an already empty list it does nothing, not even set the changed flag.
        /// </summary>
        public void Clear()
        {
            if (m_nodeList.GetCount() > 0)
            {
                m_nodeList.DeleteAll();
                m_sortedList.Clear();
                count = m_sortedList.Count;
                m_bListChanged = true;
            }
        }

        /// <summary>
        /// Appends the element to the node list, then inserts an entry pointing at that new tail
        /// node. FindIDinList gives a starting index and the loop steps past entries whose ID is
        /// less than or equal to the new one, so equal IDs keep insertion order: IDs [3,5,5,8] plus
        /// 5 hit index 1, the walk stops before 8, and the entry goes in at 3. Returns the new
        /// entry's index.
        /// </summary>
        public int AddToList(SortElement element)
        {
            m_nodeList.AddTail(element);     //store node in ptr list so doesnt get leaked

            int id = element.GetElementSortID();
            int insertPos = -1;
            FindIDinList(id, ref insertPos);
            bool inserted = false;

            while (!inserted && (insertPos < m_sortedList.Count))
            {
                SortedNode testItem = m_sortedList[insertPos];
                if (id < testItem.ID)
                {
                    SortedNode sortedNode = new SortedNode();
                    sortedNode.pNode = m_nodeList.GetTailPosition();           // add at end
                    sortedNode.ID = id;
                    m_sortedList.Insert(insertPos, sortedNode);
                    inserted = true;
                }
                else
                {
                    insertPos++;
                }
            }

            if (!inserted)
            {
                SortedNode sortedNode = new SortedNode();
                sortedNode.pNode = m_nodeList.GetTailPosition();           // add at end
                sortedNode.ID = id;
                m_sortedList.Add(sortedNode);
            }

            count = m_sortedList.Count;
            m_bListChanged = true;
            return insertPos;
        }

        /// <summary>
        /// n is a rank in ID order, and an out-of-range n makes the List indexer throw. The entry
        /// is dropped first, then its node is unlinked from the node list.
        /// </summary>
        public void RemoveNth(int n)
        {
            int unOrderedPos = n;
            SortedNode entry = m_sortedList[unOrderedPos];
            m_sortedList.RemoveAt(unOrderedPos);
            m_nodeList.RemoveAt(ref entry.pNode);      //remove node from ptr list so its gets deleted

            count = m_sortedList.Count;
            m_bListChanged = true;
        }

        /// <summary>
        /// With duplicate IDs the binary search may land on any of them, so which equal entry is
        /// removed is not fixed.
        /// </summary>
        public bool RemoveElementWithID(int ID)
        {
            int pos = -1;
            if (FindIDinList((int)ID, ref pos))
            {
                RemoveNth(pos);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null rather than throwing for an out-of-range rank, and sets m_bListMaybeChanged
        /// because the caller now holds the element and may alter it.
        /// </summary>
        public SortElement GetNth(int pos)
        {
            int unOrderedPos = pos;
            if ((unOrderedPos < 0) || (unOrderedPos >= m_sortedList.Count))
            {
                return null;
            }
            SortedNode entry = m_sortedList[unOrderedPos];
            SortElement element = m_nodeList.GetAt(entry.pNode);
            m_bListMaybeChanged = true;
            return element;
        }

        public SortElement GetElementWithID(int ID)
        {
            int pos = -1;
            if (FindIDinList((int)ID, ref pos))
            {
                int unOrderedPos = pos;
                SortedNode entry = m_sortedList[unOrderedPos];
                SortElement element = m_nodeList.GetAt(entry.pNode);
                m_bListMaybeChanged = true;
                return element;
            }
            return null;
        }

        /// <summary>
        /// Binary search over the entry IDs. On a hit pos is the matching index; on a miss it is
        /// LoEnd, where the search stopped, which AddToList then adjusts. IDs [2,4,6] searching 5:
        /// mid 1 holds 4 so LoEnd becomes 2, the one remaining entry holds 6, and the call returns
        /// false with pos 2. An empty list returns false with pos 0.
        /// </summary>
        public bool FindIDinList(int uniqueClientID, ref int pos)
        {
            int LoEnd = 0;
            int HiEnd = m_sortedList.Count - 1;
            int mid = -99;
            bool gotElem = false;
            bool gotFailed = false;

            while (!gotElem && !gotFailed)
            {
                // The range has emptied, so the ID is absent.
                if ((HiEnd - LoEnd) < 0)
                {
                    gotFailed = true;
                    continue;
                }
                else if ((HiEnd - LoEnd) == 0)
                {
                    // With one candidate left it is compared directly instead of computing a
                    // midpoint.
                    if (m_sortedList[LoEnd].ID == uniqueClientID)
                    {
                        mid = LoEnd;
                        gotElem = true;
                        continue;
                    }
                    else
                    {
                        gotFailed = true;
                        continue;
                    }
                }

                mid = (LoEnd + HiEnd) / 2;
                if (m_sortedList[mid].ID == uniqueClientID)
                {
                    gotElem = true;
                    continue;
                }
                else if (m_sortedList[mid].ID < uniqueClientID)
                {
                    LoEnd = mid + 1;
                }
                else
                {
                    HiEnd = mid - 1;
                }
            }

            if (gotElem)
            {
                pos = mid;
                return true;
            }
            else
            {
                pos = LoEnd;
                return false;
            }
        }
    }
}
