using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using LordeZo;
using NorbeRo;
using Xunit;

namespace NorbeRoTests
{
    public class ContainersTests
    {
        class Item : SortElement
        {
            public int id;
            public override int GetElementSortID() { return id; }
        }

        class LedRecorder : LEDsetter_baseClass
        {
            public List<string> calls = new List<string>();
            public override void LightUpSwipeLED(int LEDindex, int brightnessType) { calls.Add(LEDindex + ":" + brightnessType); }
        }

        static QuickPtrList ListOf(params int[] ids)
        {
            QuickPtrList list = new QuickPtrList();
            foreach (int id in ids) list.AddToList(new Item { id = id });
            return list;
        }

        [Fact]
        public void Containers_bitsAndLedSwipe_doTheirJobs()
        {
            QuickPtrList quick = ListOf(30, 10, 20);
            Assert.Equal(20, quick.GetElementWithID(20).GetElementSortID());
            Assert.Equal(new[] { 10, 20, 30 }, new[] { quick.GetNth(0).GetElementSortID(), quick.GetNth(1).GetElementSortID(), quick.GetNth(2).GetElementSortID() });
            CPtrList<string> ptrs = new CPtrList<string>();
            ptrs.AddTail("b"); ptrs.AddHead("a");
            Assert.Equal("b", ptrs.GetNth(1));
            ptrs.AddTail("c");
            LinkedListNode<string> pos = ptrs.GetHeadPosition();
            ptrs.ReplaceElementAt(ref pos, "A");        // replace while walking, then step on
            Assert.Equal(new[] { "A", "b", "c" }, new[] { ptrs.GetNext(ref pos), ptrs.GetNext(ref pos), ptrs.GetNext(ref pos) });
            ushort[] packed = new ushort[2];
            ArraysHelper.FillUShortArray_fromStringSingleByteAsciChars(packed, "ABC");
            Assert.Equal("ABC", ArraysHelper.GetStringFrom_UshortArray(packed));
            Assert.True(ListHelper.AreStringListsTheSame(ListHelper.GetStringListCopy(new List<string> { "x", "y" }), new List<string> { "x", "y" }));
            Assert.Equal(new[] { -7, 300 }, ArraysHelper.GetIntArrayFromByteArray(ArraysHelper.GetByteArrayFromIntArray(new[] { -7, 300 })));
            Assert.Equal(0x1234, BITs_and_BYTEs.LOW_HIGH_bytePair_to_Uint16(BITs_and_BYTEs.Get_LO_orderByte(0x1234), BITs_and_BYTEs.Get_HI_orderByte(0x1234)));
            Assert.True(BITs_and_BYTEs.IsNthBitSet(5, 2));
            Assert.Equal(MODBUS_REGISTER_TYPE.notSet, (MODBUS_REGISTER_TYPE)5);

            LedRecorder leds = new LedRecorder();
            LEDswipe swipe = new LEDswipe(4, leds);
            swipe.UpdateLEDswipe_ifItisEnabled();
            Assert.Equal(new[] { "0:3", "1:2", "2:3", "3:3" }, leds.calls);     // every LED is set once
            swipe.UpdateLEDswipe_ifItisEnabled();
            leds.calls.Clear();
            swipe.UpdateLEDswipe_ifItisEnabled();
            Assert.Equal(new[] { "1:1", "2:3", "3:2" }, leds.calls);            // then only changes
        }

        [Fact]
        public void QuickPtrListCopy_canRemoveWithoutTouchingTheSource()
        {
            QuickPtrList source = ListOf(1, 2, 3);
            QuickPtrList copy = new QuickPtrList(source);
            Assert.True(copy.RemoveElementWithID(2));
            Assert.Equal(2, copy.Count());
            Assert.Equal(3, copy.GetNth(1).GetElementSortID());
            Assert.Equal(3, source.Count());
            Assert.Equal(2, source.GetNth(1).GetElementSortID());
        }

        [Fact]
        public void VarHistory_plotsRecentReadings_andDropsOldOnes()
        {
            AllVarHistory history = new AllVarHistory();
            DateTime now = DateTime.Now;
            history.StoreVariable("temp", 1.5, now.AddHours(-3));
            history.StoreVariable("temp", 2.5, now.AddMinutes(-30));
            history.StoreVariable("temp", 3.5, now);
            double[] x = new double[10], y = new double[10];
            int n = 0;
            Assert.True(history.GetVarMostRecentData("temp", ref x, ref y, TimeSpan.FromHours(1), now, 10, ref n, false, SingleVarHistory.TIME_DATA_TYPE_hours));
            Assert.Equal(2, n);
            Assert.Equal(new[] { 2.5, 3.5 }, new[] { y[0], y[1] });
            Assert.Equal(-0.5, x[0], 6);
            Assert.True(history.GetVarMostRecentData("temp", ref x, ref y, TimeSpan.FromHours(1), now.AddHours(-2.5), 10, ref n, false, SingleVarHistory.TIME_DATA_TYPE_hours));
            Assert.Equal(1.5, y[0]);                            // the window ends at the graph's end, not now

            history.OccasionallyDeleteOldData(TimeSpan.FromHours(1));
            int count;
            Assert.True(history.GetTotalReadingsStored_forMatchingVar("temp", out count));
            Assert.Equal(2, count);
        }

        // A thread inside a locked section still keeps out an adder after clearing or pruning.
        static void AssertAddWaitsForTheLock(object owner, string lockField, Action clear, Action add)
        {
            object locked = owner.GetType().GetField(lockField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
            Thread adder = new Thread(() => add());
            lock (locked)
            {
                clear();
                adder.Start();
                Assert.False(adder.Join(300));
            }
            Assert.True(adder.Join(5000));
        }

        [Fact]
        public void VarHistory_clearingAndPruning_keepTheLock()
        {
            AllVarHistory history = new AllVarHistory();
            AssertAddWaitsForTheLock(history, "m_allVarHistory", history.ClearAllVarHistory, () => history.StoreVariable("temp", 1, DateTime.Now));
            SingleVarHistory single = new SingleVarHistory("temp");
            AssertAddWaitsForTheLock(single, "m_varHistList", single.DeleteAllData, () => single.AddReading(1, DateTime.Now));
            AssertAddWaitsForTheLock(single, "m_varHistList", () => single.DeleteOldStoredData(TimeSpan.FromHours(1)), () => single.AddReading(2, DateTime.Now));
            Assert.Equal(2, single.GetTotalNumReadings());
        }
    }
}
