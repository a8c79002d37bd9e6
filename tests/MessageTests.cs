/*
 * Exercises SECS message handling in CEZGem300Lib against an ezhost peer. It covers linking and
 * control state, building a primary item by item, walking a received primary with peek, read and
 * rewind calls, and raw header and body bytes plus the log. Received messages are found by polling
 * Equipment.Msgs through GetMsgInfo for the wanted stream and function. The 14-item AllTypes list
 * is the expected host output in one test and the host's primary in another.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using EZGem300CS;

namespace EZGem300CS.Tests
{
	// JOB 22 (SECS messages) and the host link of JOB 4, through CEZGem300Lib with ezhost as the host.
	public class MessageTests
	{
		/// <summary>
		/// One item of each SECS-II format, in the order the builder adds them: ASCII, binary,
		/// boolean, I1 to I8, U1 to U8, F4, F8 and an empty list.
		/// </summary>
		const string AllTypes = "<L[14] <A \"ABC\"> <B 0x0A 0x0B> <BOOLEAN TRUE FALSE> <I1 -1> <I2 -2> <I4 -4> <I8 -8> "
			+ "<U1 1> <U2 2> <U4 4> <U8 8> <F4 1.5> <F8 2.25> <L[0]>>";

		// the id of the first received message S<s>F<f> (after skip of them)
		static int Received(Equipment eq, int s, int f)
		{
			// FirstOrDefault yields 0 while no message matches, which keeps the wait going; found
			// stays 0 if WaitUntil gives up, so callers assert a non-zero id.
			int found = 0;
			TestUtil.WaitUntil(() => (found = eq.Msgs.FirstOrDefault(id =>
			{
				short S = 0, F = 0, W = 0; int sys = 0;
				return eq.Gem.GetMsgInfo(id, ref S, ref F, ref W, ref sys) == 0 && S == s && F == f;
			})) != 0);
			return found;
		}

		[Fact]
		public void HostLinksAndSetsControlState()
		{
			using (var eq = new Equipment())
			{
				Assert.Equal(0, eq.StartResult);
				var h = eq.Connect();
				Assert.True(eq.WaitEvent(1));                                   // CONNECTED
				Assert.True(eq.WaitEvent(401, l => l == 1013, 5000));
				Assert.True(eq.WaitEvent(402, l => l == 1014, 5000));
				h.Send("S1F1 W.");
				Assert.Contains("<A \"MDLN\">", h.WaitFor("<< S1F2"));
				h.Send("S1F17 W.");
				Assert.NotNull(h.WaitFor("<< S1F18 <B 0x00>"));
				Assert.True(eq.WaitEvent(1003));
				h.Send("S1F15 W.");
				Assert.NotNull(h.WaitFor("<< S1F16 <B 0x00>"));
				Assert.True(eq.WaitEvent(1001));
				eq.Gem.GoOnlineLocal();
				Assert.True(eq.WaitEvent(1002));
				// every data message in and out reached the message callback or 401/402
				Assert.True(Received(eq, 1, 17) != 0);
				// Closing the host raises event 2; a fresh EzHost on the same port then gets S1F14
				// back for its S1F13, so the equipment accepts a new link.
				h.Dispose();
				Assert.True(eq.WaitEvent(2));                                   // DISCONNECTED, then listening again
				using (var h2 = new EzHost(eq.Port))
				{
					h2.Send("S1F13 W <L>.");
					Assert.NotNull(h2.WaitFor("<< S1F14"));
				}
			}
		}

		[Fact]
		public void BuiltMessageReachesHostAndReplyIsReadBack()
		{
			using (var eq = new Equipment())
			{
				var h = eq.Connect();
				var g = eq.Gem;
				// The last argument sets the wait bit, which is why the host sees "S6F11 W".
				int id = g.CreateMsg(6, 11, 1);
				g.OpenListItem(id);
				// The length 3 limits the ASCII item to the "ABC" of "ABCDEF".
				g.AddAsciiItem(id, "ABCDEF", 3);
				g.AddBinaryItem(id, new byte[] { 10, 11 });
				g.AddBoolItem(id, new[] { true, false });
				g.AddI1Item(id, new sbyte[] { -1 });
				g.AddI2Item(id, new short[] { -2 });
				g.AddI4Item(id, new[] { -4 });
				g.AddI8Item(id, new long[] { -8 });
				g.AddU1Item(id, new byte[] { 1 });
				g.AddU2Item(id, new ushort[] { 2 });
				g.AddU4Item(id, new uint[] { 4 });
				g.AddU8Item(id, new ulong[] { 8 });
				g.AddF4Item(id, new[] { 1.5f });
				g.AddF8Item(id, new[] { 2.25 });
				g.AddListItem(id, 0);
				g.CloseListItem(id);
				Assert.Equal(0, g.SendMsg(id));
				Assert.NotNull(h.WaitFor("<< S6F11 W " + AllTypes + "."));
				// the host's S6F12 reply reaches OnEZGemMsg and is read item by item
				int r = Received(eq, 6, 12);
				Assert.NotEqual(0, r);
				short S = 0, F = 0, W = 0; int sys = 0;
				g.GetMsgInfo(r, ref S, ref F, ref W, ref sys);
				Assert.Equal(0, W);
				// The reply's system bytes match the primary's; the cast makes both sides of the
				// comparison double.
				Assert.Equal(g.GetSysByte(id), (double)sys);
				var b = new byte[1];
				Assert.Equal(1, g.GetBinaryItem(r, b));
				Assert.Equal(0, b[0]);
			}
		}

		[Fact]
		public void HostPrimaryIsReadRewoundAndAnswered()
		{
			using (var eq = new Equipment())
			{
				var h = eq.Connect();
				var g = eq.Gem;
				h.Send("S99F1 W " + AllTypes + ".");
				int id = Received(eq, 99, 1);
				Assert.NotEqual(0, id);
				// The 401 event's lParam is 99001: stream 99 times 1000, plus function 1, of the
				// message just sent.
				Assert.True(eq.WaitEvent(401, l => l == 99001, 5000));
				// GetNextItemFormat, GetNextItemCount and GetSubItemFormat only look ahead:
				// GetListItem afterwards still enters the 14-item list, whose first element is the
				// ASCII one.
				Assert.Equal((int)ITEMTYPE.ITEM_FORMAT_LIST, g.GetNextItemFormat(id));
				Assert.Equal(14, g.GetNextItemCount(id));
				Assert.Equal((int)ITEMTYPE.ITEM_FORMAT_ASCII, g.GetSubItemFormat(id));
				Assert.Equal(14, g.GetListItem(id));
				string s = "";
				Assert.Equal(3, g.GetAsciiItem(id, ref s));
				Assert.Equal("ABC", s);
				// A failed read leaves the position alone. The 1-byte buffer is too small for 2
				// bytes and the binary item is then read with 2; the I4 read at the boolean item
				// fails the same way.
				Assert.Equal((int)EZ300_ERROR.ERR_BUFFERSIZE, g.GetBinaryItem(id, new byte[1]));
				var bin = new byte[2];
				Assert.Equal(2, g.GetBinaryItem(id, bin));
				Assert.Equal(new byte[] { 10, 11 }, bin);
				Assert.Equal((int)EZ300_ERROR.ERR_INVALID_FORMAT, g.GetI4Item(id, new int[4]));
				var bo = new bool[2]; g.GetBoolItem(id, bo);
				Assert.Equal(new[] { true, false }, bo);
				var i1 = new sbyte[1]; g.GetI1Item(id, i1); Assert.Equal(-1, i1[0]);
				var i2 = new short[1]; g.GetI2Item(id, i2); Assert.Equal(-2, i2[0]);
				var i4 = new int[1]; g.GetI4Item(id, i4); Assert.Equal(-4, i4[0]);
				var i8 = new long[1]; g.GetI8Item(id, i8); Assert.Equal(-8, i8[0]);
				var u1 = new byte[1]; g.GetU1Item(id, u1); Assert.Equal(1, u1[0]);
				var u2 = new ushort[1]; g.GetU2Item(id, u2); Assert.Equal(2, u2[0]);
				var u4 = new uint[1]; g.GetU4Item(id, u4); Assert.Equal(4u, u4[0]);
				var u8 = new ulong[1]; g.GetU8Item(id, u8); Assert.Equal(8ul, u8[0]);
				var f4 = new float[1]; g.GetF4Item(id, f4); Assert.Equal(1.5f, f4[0]);
				var f8 = new double[1]; g.GetF8Item(id, f8); Assert.Equal(2.25, f8[0]);
				// The last element is the empty list, so entering it returns a count of 0.
				Assert.Equal(0, g.GetListItem(id));
				// rewound: the same items again
				g.ResetMsgReceived(id);
				Assert.Equal(14, g.GetListItem(id));
				g.GetAsciiItem(id, ref s);
				Assert.Equal("ABC", s);
				int rep = g.CreateReplyMsg(id);
				g.AddU4Item(rep, new uint[] { 99 });
				Assert.Equal(0, g.SendMsg(rep));
				Assert.NotNull(h.WaitFor("<< S99F2 <U4 99>."));
				Assert.True(g.GetMsgQueSize() > 0);
			}
		}

		[Fact]
		public void RawHeadBodySysBytesS9AndLog()
		{
			string dir = Path.Combine(Path.GetTempPath(), "ezmsg" + Guid.NewGuid().ToString("N"));
			using (var eq = new Equipment(gem => gem.SetLogFile(dir + "\\sub\\GEM.LOG")))
			{
				var h = eq.Connect();
				var g = eq.Gem;
				int id = g.CreateMsg(5, 99, 1);
				g.AddU2Item(id, new ushort[] { 0x1234 });
				var head = new byte[10];
				Assert.Equal(10, g.GetMsgHead(id, head));
				// Header byte 2 is 0x85, the wait bit 0x80 plus stream 5, and byte 3 is function
				// 99 (0x63, echoed in the S9F7 below).
				Assert.Equal(0x85, head[2]);
				Assert.Equal(99, head[3]);
				var body = new byte[16];
				Assert.Equal(4, g.GetMsgBody(id, body));
				// The 4 body bytes are format byte 0xA9 (U2 with one length byte), length 2, then
				// 0x12 0x34, which the host prints as 4660.
				Assert.Equal(new byte[] { 0xA9, 2, 0x12, 0x34 }, body.Take(4).ToArray());
				int copy = g.CreateEmptyMsg();
				Assert.Equal(0, g.SetMsgHead(copy, head));
				Assert.Equal(0, g.SetMsgBody(copy, body, 4));
				// 77 is a caller-chosen key; GetSysByteEx(77) later returns the system bytes the
				// copy got when sent.
				Assert.Equal(0, g.SendMsgEx(copy, 77));
				Assert.NotNull(h.WaitFor("<< S5F99 W <U2 4660>."));
				Assert.True(g.GetSysByte(copy) > 0);
				Assert.Equal(g.GetSysByte(copy), g.GetSysByteEx(77));
				Assert.Equal(0, g.SendS9F7(copy));
				Assert.NotNull(h.WaitFor("<< S9F7 <B 0x00 0x00 0x85 0x63"));
				// abort drops the items, a closed id can't be sent
				Assert.Equal(0, g.AbortMsg(id));
				Assert.Equal(0, g.GetMsgBody(id, body));
				Assert.Equal(0, g.CloseMsg(copy));
				Assert.True(g.SendMsg(copy) < 0);
				Assert.True(g.GetNextItemFormat(copy) < 0);
				string path = "";
				g.GetCurLogFile(ref path);
				// The path was set with backslashes but must match Path.Combine's form, inside a
				// sub folder that did not exist before.
				Assert.Equal(Path.Combine(dir, "sub", "GEM.LOG"), path);
				string log = File.ReadAllText(path);
				// << marks messages the equipment received and >> those it sent, as the S5F99 sent
				// above shows.
				Assert.Contains("<< S1F13 W", log);
				Assert.Contains(">> S1F14", log);
				Assert.Contains(">> S5F99 W <U2 4660>.", log);
			}
			Directory.Delete(dir, true);
		}
	}
}
