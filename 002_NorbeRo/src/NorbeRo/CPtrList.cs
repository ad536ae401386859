/*
 * Wraps a LinkedList<T> behind a position-based API in which a position is a LinkedListNode<T>:
 * GetHeadPosition or GetTailPosition starts a walk, GetNext or GetPrev returns the current value
 * and moves the position, and a null position ends the walk. Only DeleteAll and
 * GetCopyOfPointerList lock the inner list. Positions belong to the list they came from and must
 * be used with that list.
 */
using System.Collections.Generic;

namespace NorbeRo
{
    public class CPtrList<T>    //was MFC  CPtrList
    {
        private LinkedList<T> m_PtrList = new LinkedList<T>();


        public CPtrList()
        {
        }

        public void DeleteAll()
        {
            lock (m_PtrList)
            {
                while (m_PtrList.Count > 0)
                {
                    m_PtrList.RemoveFirst();
                }
            }
        }


        /// <summary>
        /// Builds a new LinkedList holding the same elements, so positions taken from src are not
        /// valid in the copy.
        /// </summary>
        public CPtrList(CPtrList<T> src)
        {
            m_PtrList = src.GetCopyOfPointerList();
        }

        public LinkedList<T> GetCopyOfPointerList()
        {
            LinkedList<T> retList = null;
            lock (m_PtrList)
            {
                retList = new LinkedList<T>(m_PtrList);
            }
            return retList;
        }

        public void AddTail(T t)
        {
            m_PtrList.AddLast(t);
        }

        public void AddHead(T t)
        {
            m_PtrList.AddFirst(t);
        }

        public void InsertAfter(LinkedListNode<T> pos, T t)
        {
            m_PtrList.AddAfter(pos, t);
        }

        public void InsertBefore(LinkedListNode<T> pos, T t)
        {
            m_PtrList.AddBefore(pos, t);
        }

        public int GetCount()
        {
            return m_PtrList.Count;
        }


        /// <summary>
        /// Needs a non-empty list: First is null on an empty LinkedList and reading its Value
        /// throws.
        /// </summary>
        public T RemoveHead()
        {
            T retPtr = m_PtrList.First.Value;
            m_PtrList.RemoveFirst();
            return retPtr;
        }


        /// <summary>
        /// Needs a non-empty list for the same reason as RemoveHead.
        /// </summary>
        public T RemoveTail()
        {
            T retPtr = m_PtrList.Last.Value;
            m_PtrList.RemoveLast();
            return retPtr;
        }

        public LinkedListNode<T> GetHeadPosition()
        {
            return m_PtrList.First;
        }

        public LinkedListNode<T> GetTailPosition()
        {
            return m_PtrList.Last;
        }

        public T GetAt(LinkedListNode<T> pos)
        {
            T retT = pos.Value;
            return retT;
        }

        public T GetPrev(ref LinkedListNode<T> pos)
        {
            T retT = pos.Value;
            pos = pos.Previous;
            return retT;
        }

        /// <summary>
        /// Returns the value at pos and moves pos to the next node, or to null after the tail.
        /// </summary>
        public T GetNext(ref LinkedListNode<T> pos)
        {
            T retT = pos.Value;
            pos = pos.Next;
            return retT;
        }

        public T GetAt(ref LinkedListNode<T> pos)
        {
            T retT = pos.Value;
            return retT;
        }

        public void Remove(ref LinkedListNode<T> pos)
        {
            m_PtrList.Remove(pos);
        }

        public void RemoveAt(ref LinkedListNode<T> pos)
        {
            Remove(ref pos);
        }

        public bool IsEmpty()
        {
            return m_PtrList.Count == 0;
        }

        public T GetTail()
        {
            return GetAt(m_PtrList.Last);
        }

        /// <summary>
        /// The new value is added after pos before pos is removed, so the order is kept, and pos
        /// is moved onto the new node so a walk can go on from it. Any other handle to the old
        /// node stops being valid.
        /// </summary>
        public void ReplaceElementAt(ref LinkedListNode<T> pos, T t)
        {
            LinkedListNode<T> newPos = m_PtrList.AddAfter(pos, t);
            m_PtrList.Remove(pos);
            pos = newPos;
        }


        public int Count()
        {
            return GetCount();
        }

        /// <summary>
        /// Walks from the head counting up to n. Any n at or past the count, and any negative n,
        /// returns the tail; an empty list throws.
        /// </summary>
        public T GetNth(int n)
        {
            if (n >= GetCount())
            {
                return GetTail();
            }

            int i = 0;
            LinkedListNode<T> pos = GetHeadPosition();
            while (pos != null)
            {
                T t = GetNext(ref pos);
                if (i == n)
                {
                    return t;
                }
                i++;
            }

            return GetTail();
        }

        /// <summary>
        /// Moves the second list's items one at a time from its head onto the first list's head, so
        /// they end up reversed: first [A] and second [B,C] give [C,B,A], and second ends empty.
        /// </summary>
        public static void Put2ndListItemsInto1stList(CPtrList<T> firstList, CPtrList<T> secondList)
        {
            while (!secondList.IsEmpty())
            {
                T t = secondList.RemoveHead();
                firstList.AddHead(t);
            }
        }




    }
}
