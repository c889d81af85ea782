/*
 * Tests the settings store, the project database reader and frame encoding directly, without a
 * player. The constructor points the static Setting.pathDb at a new file and creates its tables.
 * xUnit builds a new instance per test, so each test starts with empty storage, and Dispose
 * removes the directory. Sql sets up and inspects SQLite files by raw SQL, and RoundTrip encodes a
 * frame and decodes it the way a receiver does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using syvelin;
using syvelin.Eden;
using Xunit;
using DataEden = syvelin.Storage.Data.Eden;
using Setting = syvelin.Storage.Data.Setting;

namespace Eden.Tests
{
	// The settings storage behind saved logins and the md5 cache, the project DB reader, and the wire frame.
	public class StorageTests : IDisposable
	{
		private readonly string m_dir = Path.Combine(Path.GetTempPath(), "eden-storage-" + Guid.NewGuid().ToString("N"));

		public StorageTests()
		{
			Directory.CreateDirectory(m_dir);
			Setting.pathDb = Path.Combine(m_dir, "setting.eden");
			Setting.Create();
		}

		public void Dispose()
		{
			try { Directory.Delete(m_dir, true); } catch (Exception) {}
		}

		[Fact]
		public void Logins_SavedObfuscated_ListedFavouriteFirst_Deleted()
		{
			Setting.SaveLogin(new Setting.Login { NAME = "Office", HOST = "w.example:1", USER = "bob", PASSWORD = "s3cret", FAVORITE = 1 });
			Setting.SaveLogin(new Setting.Login { NAME = "Home", HOST = "127.0.0.1:2", USER = "admin", PASSWORD = "pässw" });
			// Text gives NAME|HOST|USER|PASSWORD|FAVORITE per login: the favourite comes first,
			// FAVORITE defaults to 0, and the non-ASCII password reads back intact.
			Assert.Equal("Office|w.example:1|bob|s3cret|1 Home|127.0.0.1:2|admin|pässw|0", Text(Setting.LoadAllLogins()));
			string raw = Sql(Setting.pathDb, "SELECT NAME,HOST,USER,PASSWORD FROM LOGIN");
			// The raw cells may not contain these names in plain text.
			foreach (string clear in new[] { "Office", "w.example", "bob", "s3cret", "Home", "admin" })
				Assert.DoesNotContain(clear, raw);

			// A new favourite takes the place of the old one.
			Setting.SaveLogin(new Setting.Login { NAME = "Home", HOST = "127.0.0.1:2", USER = "admin", PASSWORD = "pässw", FAVORITE = 1 });
			// Saving under an existing NAME replaces that row, and Office loses its favourite
			// flag.
			Assert.Equal("Home|127.0.0.1:2|admin|pässw|1 Office|w.example:1|bob|s3cret|0", Text(Setting.LoadAllLogins()));

			Setting.DeleteLogin("Office");
			Assert.Equal("Home|127.0.0.1:2|admin|pässw|1", Text(Setting.LoadAllLogins()));
		}

		[Fact]
		public void ServerMd5_KeptPerSerialAndReplaced()
		{
			Assert.Null(Setting.LoadLocalDbMd5("EVE0001"));
			Setting.SaveLocalDbMd5(new Setting.LocalDbMb5 { SERVER = "EVE0001", MD5 = "11" });
			Setting.SaveLocalDbMd5(new Setting.LocalDbMb5 { SERVER = "EVE0002", MD5 = "22" });
			Setting.SaveLocalDbMd5(new Setting.LocalDbMb5 { SERVER = "EVE0001", MD5 = "33" });
			// A save for an existing SERVER replaces its MD5 and leaves other servers alone; an
			// unknown server loads as null.
			Assert.Equal("33", Setting.LoadLocalDbMd5("EVE0001").MD5);
			Assert.Equal("22", Setting.LoadLocalDbMd5("EVE0002").MD5);
		}

		[Fact]
		public void ProjectDb_ProjectAndImagesReadBack()
		{
			string db = Path.Combine(m_dir, "EVE0001.eden");
			byte[] on = { 0x89, 0x50, 1, 2, 3 }, off = { 0x89, 0x50, 4, 5 };
			Sql(db, "CREATE TABLE eve_project(type TEXT, info TEXT, data BLOB)");
			// @0 to @4 map in order: the objects row carries the project JSON with null data, and
			// the image rows hold bytes keyed by file name.
			Sql(db, "INSERT INTO eve_project VALUES(@0,@1,@2),('image','lamp_on.png',@3),('image','lamp_off.png',@4)", "objects", "[{\"uid\":101}]", DBNull.Value, on, off);
			Assert.Equal("[{\"uid\":101}]", DataEden.LoadProject(db));
			Assert.Equal(off, DataEden.LoadImage(db, "lamp_off.png", false));
			// Without the false argument, lamp_on finds lamp_on.png; with it, only the full name
			// matches, and a name that no image row has gives null.
			Assert.Equal(on, DataEden.LoadImage(db, "lamp_on"));
			Assert.Null(DataEden.LoadImage(db, "lamp_on", false));
			Assert.Null(DataEden.LoadImage(db, "uid"));
		}

		[Fact]
		public void Frame_EachValueType_ReadBackThroughHeader()
		{
			RoundTrip(f => f.SetAsBool(true), EValue.Bool, true);
			RoundTrip(f => f.SetAsChar('A'), EValue.Char, 'A');
			RoundTrip(f => f.SetAsUChar(200), EValue.UChar, (byte)200);
			RoundTrip(f => f.SetAsShort(-1234), EValue.Short, (short)-1234);
			RoundTrip(f => f.SetAsUShort(54321), EValue.UShort, (ushort)54321);
			RoundTrip(f => f.SetAsInt(-123456789), EValue.Int, -123456789);
			RoundTrip(f => f.SetAsUInt(4000000000u), EValue.UInt, 4000000000u);
			RoundTrip(f => f.SetAsLong(-7), EValue.Long, -7L);
			RoundTrip(f => f.SetAsULong(3000000000ul), EValue.ULong, 3000000000ul);
			RoundTrip(f => f.SetAsFloat(21.5f), EValue.Float, 21.5f);
			RoundTrip(f => f.SetAsDouble(-0.125), EValue.Double, -0.125);
			RoundTrip(f => f.SetAsString("Salon é"), EValue.CharString, "Salon é");
			RoundTrip(f => f.SetAsData(new byte[] { 0, 1, 255 }), EValue.BinaryData, new byte[] { 0, 1, 255 });

			// A damaged checksum or a short header is refused (the monitor then drops the stream).
			byte[] header = { 0xC2, 0x10, 0x96, 0xF6, 0x08, 0, 0, 0, 0xBA };
			// SetFromHeader returns 0 for an accepted header, 2 once a bit of the last byte flips,
			// and 1 for eight bytes.
			Assert.Equal(0, new Frame().SetFromHeader(header));
			header[8] ^= 1;
			Assert.Equal(2, new Frame().SetFromHeader(header));
			Assert.Equal(1, new Frame().SetFromHeader(new byte[8]));
		}

		// As TcpClient receives a frame: the 9-byte header, then the payload into the sized buffer.
		private uint m_id = 1048575;
		private void RoundTrip(Action<Frame> set, EValue type, object value)
		{
			var sent = new Frame();
			sent.SetFrameScope(EProtocolDataFrameScope.Physical);
			sent.SetParameterID(m_id /= 3);
			set(sent);
			byte[] wire = sent.bufferPtr;
			var got = new Frame();
			Assert.Equal(0, got.SetFromHeader(wire.Take(9).ToArray()));
			// The payload goes in at dataPtrIndex after the header is parsed, and hasValidChk is
			// read only after this copy.
			Buffer.BlockCopy(wire, 9, got.bufferPtr, (int)got.dataPtrIndex, wire.Length - 9);
			Assert.True(got.hasValidChk, type.ToString());
			Assert.Equal(EProtocolDataFrameScope.Physical, got.scope);
			Assert.Equal(m_id, got.parameterID);
			Assert.Equal(type, got.typeValue);
			// Equals on boxed values needs the exact type, hence the casts in the expected values.
			Assert.Equal(value, got.GetAsObject());
		}

		private static string Text(List<Setting.Login> all)
		{
			return string.Join(" ", all.Select(l => string.Join("|", l.NAME, l.HOST, l.USER, l.PASSWORD, l.FAVORITE)));
		}

		// Runs a statement on an SQLite file (@0, @1, ... are the arguments); the cells read, joined with '|'.
		private static string Sql(string db, string sql, params object[] args)
		{
			using (var c = new SqliteConnection("Data Source=" + db)) {
				c.Open();
				var cmd = c.CreateCommand();
				cmd.CommandText = sql;
				for (int i = 0; i < args.Length; i++)
					cmd.Parameters.AddWithValue("@" + i, args[i]);
				var cells = new List<string>();
				using (var r = cmd.ExecuteReader())
					while (r.Read())
						for (int i = 0; i < r.FieldCount; i++)
							cells.Add(Convert.ToString(r.GetValue(i)));
				return string.Join("|", cells);
			}
		}
	}
}
