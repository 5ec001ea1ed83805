/*
 * Builds small ESF files in memory with a BinaryWriter, saves them to temp files, and checks that
 * Esf.GetTurns finds the calendar turns value by a backslash-separated node path. It also checks
 * that SaveTurns, called after GetTurns on the same Esf instance, rewrites that value. Node and
 * Env lay out nested records and patch their end offsets once children are written. WriteEsf adds
 * the header and the trailing name table.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace WindowsFormsApplication2
{
  public class EsfTests
  {
    const string Calendar = @"CAMPAIGN_ENV\CAMPAIGN_MODEL\CAMPAIGN_CALENDAR";
    /// <summary>
    /// A node's ushort name is its index here: 0 is CAMPAIGN_STARTPOS, 1 is CAMPAIGN_SAVE_GAME, and
    /// so on up to 5 for OTHER.
    /// </summary>
    static readonly string[] Names = { "CAMPAIGN_STARTPOS", "CAMPAIGN_SAVE_GAME", "CAMPAIGN_ENV", "CAMPAIGN_MODEL", "CAMPAIGN_CALENDAR", "OTHER" };

    /// <summary>
    /// Writes a node (0x80) or a one-entry multi-node record (0x81) and fills in its absolute end
    /// offsets once its children are written.
    /// </summary>
    static void Node(BinaryWriter w, ushort name, Action children, bool multi = false)
    {
      w.Write(multi ? (byte)0x81 : (byte)0x80);
      w.Write(name);
      w.Write((byte)0);
      // Remembers where the end-offset placeholder sits, since the end is only known after the
      // children are written.
      int end = (int)w.BaseStream.Position;
      w.Write(0u);
      if (multi)
      {
        w.Write(1u);
        w.Write(0u);
      }
      children();
      uint after = (uint)w.BaseStream.Position;
      w.Seek(end, SeekOrigin.Begin);
      w.Write(after);
      if (multi)
      {
        // Skips the count of 1, so the second placeholder also receives the same absolute end
        // offset.
        w.Seek(4, SeekOrigin.Current);
        w.Write(after);
      }
      // Returns to the end so later writes append rather than overwrite.
      w.Seek(0, SeekOrigin.End);
    }

    static string WriteEsf(uint magic, Action<BinaryWriter> tree)
    {
      MemoryStream ms = new MemoryStream();
      BinaryWriter w = new BinaryWriter(ms);
      w.Write(magic);
      // The 0xABCE header has eight extra bytes, which is why the table offset is patched at 12
      // instead of 4.
      if (magic == 0xABCE) w.Write(0UL);
      w.Write(0u);
      tree(w);
      // The name table starts right after the tree, and its absolute position goes into the
      // header.
      uint table = (uint)ms.Position;
      w.Write((ushort)Names.Length);
      foreach (string name in Names)
      {
        w.Write((ushort)name.Length);
        w.Write(Encoding.ASCII.GetBytes(name));
      }
      w.Seek(magic == 0xABCE ? 12 : 4, SeekOrigin.Begin);
      w.Write(table);
      string path = Path.GetTempFileName();
      File.WriteAllBytes(path, ms.ToArray());
      return path;
    }

    /// <summary>CAMPAIGN_ENV\CAMPAIGN_MODEL\CAMPAIGN_CALENDAR holding the UInt turns value.</summary>
    static void Env(BinaryWriter w, byte type, bool multi = false)
    {
      Node(w, 2, () => Node(w, 3, () => Node(w, 4, () =>
      {
        w.Write(type);
        // The turns value is 12, so a type byte other than 0x08 triggers the wrong-type error.
        w.Write(12u);
      })), multi);
    }

    static uint Read(string path, string nodePath)
    {
      return new Esf().GetTurns(File.OpenRead(path), nodePath);
    }

    [Fact]
    public void StartposValueIsFoundPastOtherEntries()
    {
      string path = WriteEsf(0xABCD, w => Node(w, 0, () =>
      {
        w.Write((byte)0x01); w.Write(true);
        w.Write((byte)0x0f); w.Write((ushort)2); w.Write(Encoding.ASCII.GetBytes("ab"));
        w.Write((byte)0x0e); w.Write((ushort)1); w.Write((ushort)'x');
        w.Write((byte)0x0c); w.Write(1f); w.Write(2f);
        // The position is read after the type byte, so the offset is that position plus the 4-byte
        // offset and 3 padding bytes. It points exactly at the next entry.
        w.Write((byte)0x46); w.Write((uint)w.BaseStream.Position + 7); w.Write(new byte[3]);
        // The unrelated OTHER node holds a UInt of 99, which must be skipped rather than returned.
        Node(w, 5, () => { w.Write((byte)0x08); w.Write(99u); });
        Env(w, 0x08);
      }));
      Assert.Equal(12u, Read(path, @"CAMPAIGN_STARTPOS\" + Calendar));
    }

    [Fact]
    public void SavegameValueIsFoundThroughMultiNode()
    {
      string path = WriteEsf(0xABCE, w => Node(w, 1, () => Env(w, 0x08, true)));
      Assert.Equal(12u, Read(path, @"CAMPAIGN_SAVE_GAME\" + Calendar));
    }

    [Fact]
    public void SaveChangesOnlyTheFourValueBytes()
    {
      string path = WriteEsf(0xABCD, w => Node(w, 0, () => Env(w, 0x08)));
      byte[] before = File.ReadAllBytes(path);
      Esf esf = new Esf();
      esf.GetTurns(File.OpenRead(path), @"CAMPAIGN_STARTPOS\" + Calendar);
      esf.SaveTurns(File.OpenWrite(path), 0x01020304);

      byte[] after = File.ReadAllBytes(path);
      Assert.Equal(before.Length, after.Length);
      int changed = 0;
      for (int i = 0; i < before.Length; i++) if (before[i] != after[i]) changed++;
      // Little-endian 04 03 02 01 differs from 0C 00 00 00 in every byte, so exactly four bytes
      // change.
      Assert.Equal(4, changed);
      Assert.Equal(0x01020304u, Read(path, @"CAMPAIGN_STARTPOS\" + Calendar));
    }

    [Fact]
    public void ParseErrorsNameTheReason()
    {
      string startpos = @"CAMPAIGN_STARTPOS\" + Calendar;
      Assert.Equal("Not a valid ESF file",
        Assert.Throws<Exception>(() => Read(WriteEsf(0x1234, w => { }), startpos)).Message);
      Assert.Equal("Turns value is not of the right type",
        Assert.Throws<Exception>(() => Read(WriteEsf(0xABCD, w => Node(w, 0, () => Env(w, 0x04))), startpos)).Message);
      Assert.Equal("Node CAMPAIGN_SAVE_GAME was not found.",
        Assert.Throws<Exception>(() => Read(WriteEsf(0xABCD, w => Node(w, 0, () => Env(w, 0x08))), @"CAMPAIGN_SAVE_GAME\" + Calendar)).Message);
      Assert.StartsWith("Encountered unknown value type",
        Assert.Throws<Exception>(() => Read(WriteEsf(0xABCD, w => w.Write((byte)0x99)), startpos)).Message);
    }
  }
}
