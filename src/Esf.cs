/*
 * Reads and rewrites one unsigned 32-bit value inside a binary tree-structured file. GetTurns
 * checks the 4-byte header, loads the node-name table, then walks the tree one path segment at a
 * time, narrowing the search bound to each matched node's end offset. At the end of the walk it
 * records the absolute position of the value in offsetTurns. SaveTurns reuses that position on a
 * second stream, so it must follow a successful GetTurns on the same instance.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Specialized;

namespace WindowsFormsApplication2
{
  class Esf
  {
    /// <summary>
    /// Header magic values; the ABCE form carries 8 extra header bytes before the name-table
    /// offset, which GetTurns skips.
    /// </summary>
    private enum EsfType : uint
    {
      ABCD = 0xABCD,
      ABCE = 0xABCE
    }

    /// <summary>
    /// Tag byte that precedes every entry; FindNode uses it to decide how many bytes to skip or
    /// where to jump.
    /// </summary>
    private enum ValueType : byte
    {
      Short=0x00,
      Boolean = 0x01,
      Int = 0x04,
      Byte = 0x06,
      UInt16 = 0x07,
      UInt = 8,
      Float=10,
      FloatPoint = 0x0c,
      UTF16 = 0x0e,
      Ascii = 0x0f,
      UShort = 16,
      SingleNode = 0x80,
      MultiNode = 0x81,
      ArrayD = 0x41,
      ArrayG = 0x42,
      ArrayF = 0x43,
      ArrayA = 0x44,
      ArrayH = 0x45,
      ArrayByte = 0x46,
      ArrayB = 0x47,
      ArrayC = 0x48,
      ArrayI = 0x49,
      ArrayE = 0x4a,
      ArrayJ = 0x4b,
      ArrayK = 0x4c,
      ArrayL = 0x4d
    }

    /// <summary>
    /// Indexed by the UInt16 that follows a node tag, so the order of names read from the table
    /// must be kept.
    /// </summary>
    StringCollection nodeNames;

    BinaryReader r;
    BinaryWriter w;

    /// <summary>
    /// Absolute stream position of the turns value; it stays zero until GetTurns succeeds.
    /// </summary>
    UInt32 offsetTurns;

    public void SaveTurns(Stream stream,UInt32 turns)
    {
      try
      {
        w = new BinaryWriter(stream);

        // Overwrites exactly four bytes in place, so the file length and every stored offset stay
        // valid.
        w.BaseStream.Seek(offsetTurns, SeekOrigin.Begin);
        w.Write(turns);
      }
      catch (Exception ex)
      {
        throw ex;
      }
      finally
      {
        // Closing the writer also closes the caller's stream.
        if (w != null) w.Close();
      }
    }

    public UInt32 GetTurns(Stream stream, String nodePath)
    {
      UInt32 offsetEnd;
      UInt32 turns;

      String[] delimiters = {@"\", "/"};
      String[] nodes;

      try
      {
        r = new BinaryReader(stream);
        switch ((EsfType)r.ReadUInt32())
        {
          case EsfType.ABCE:
            r.BaseStream.Seek(8, SeekOrigin.Current);
            goto case EsfType.ABCD;
          case EsfType.ABCD:
            // Offset of the name table, also used as the first search bound, so the top-level walk
            // stops where the table begins.
            offsetEnd = r.ReadUInt32();
            
            nodeNames = ParseNodeNames(offsetEnd);
            
            // Both separators are accepted and empty segments dropped, so "A\\B/" gives the
            // segments A and B.
            nodes = nodePath.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

            foreach (String node in nodes)
            {
              // Each match returns that node's end offset, so the next segment is searched only
              // inside it; for "A\B", B is looked for between A's contents and A's end.
              offsetEnd = FindNode(node, offsetEnd);
            }
            // The first entry of the last node must be of type UInt.
            if ((ValueType)r.ReadByte() != ValueType.UInt)
            {
              throw new Exception("Turns value is not of the right type");
            }
            // Taken after the tag byte, so it points at the four value bytes themselves.
            offsetTurns = (UInt32)r.BaseStream.Position;
            turns = r.ReadUInt32();
            break;
          default:
            throw new Exception("Not a valid ESF file");
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
      finally
      {
        // Closing the reader also closes the caller's stream, so a new stream is needed for
        // saving.
        if (r != null) r.Close();
      }

      return turns;
    }
    
    /// <summary>
    /// Scans entries from the current position up to offsetEnd and returns the end offset of the
    /// first node named name, leaving the reader at that node's contents; it throws if the bound is
    /// reached or an unknown tag is read.
    /// </summary>
    UInt32 FindNode(String name, UInt32 offsetEnd)
    {
      while (offsetEnd > r.BaseStream.Position)
      {
        switch ((ValueType)r.ReadByte())
        {
          case ValueType.ArrayH:
          case ValueType.ArrayD:
          case ValueType.ArrayG:
          case ValueType.ArrayF:
          case ValueType.ArrayA:
          case ValueType.ArrayByte:
          case ValueType.ArrayB:
          case ValueType.ArrayC:
          case ValueType.ArrayI:
          case ValueType.ArrayE:
          case ValueType.ArrayJ:
          case ValueType.ArrayK:
          case ValueType.ArrayL:
            // Arrays store an absolute UInt32 end offset, so the whole array is skipped with one
            // seek.
            r.BaseStream.Seek(r.ReadUInt32(), SeekOrigin.Begin);
            break;
          case ValueType.Boolean:
          case ValueType.Byte:
            r.BaseStream.Seek(1, SeekOrigin.Current);
            break;
          case ValueType.Short:
          case ValueType.UInt16:
          case ValueType.UShort:
            r.BaseStream.Seek(2, SeekOrigin.Current);
            break;
          case ValueType.Int:
          case ValueType.UInt:
          case ValueType.Float:
            r.BaseStream.Seek(4, SeekOrigin.Current);
            break;
          case ValueType.FloatPoint:
            r.BaseStream.Seek(8, SeekOrigin.Current);
            break;
          case ValueType.Ascii:
            // A UInt16 byte count precedes the ASCII text.
            r.BaseStream.Seek(r.ReadUInt16(), SeekOrigin.Current);
            break;
          case ValueType.UTF16:
            // The UInt16 prefix counts characters, and each UTF-16 character takes two bytes, so a
            // prefix of 5 skips 10 bytes.
            r.BaseStream.Seek(r.ReadUInt16() * 2, SeekOrigin.Current);
            break;
          case ValueType.SingleNode:
            // Node layout: UInt16 name index, one skipped byte, then a UInt32 absolute end offset;
            // on a match the reader is left just past that offset, at the first child.
            if (nodeNames[r.ReadUInt16()] == name)
            {
              r.BaseStream.Seek(1, SeekOrigin.Current);
              return r.ReadUInt32();
            }
            
            r.BaseStream.Seek(1, SeekOrigin.Current);
            r.BaseStream.Seek(r.ReadUInt32(), SeekOrigin.Begin);
            break;
          case ValueType.MultiNode:
            // On a match, five bytes are skipped and a UInt32 count is read; a nonzero count makes
            // the next UInt32 the returned end offset, while a zero count leaves the walk going on
            // from that position.
            if (nodeNames[r.ReadUInt16()] == name)
            {
              r.BaseStream.Seek(5, SeekOrigin.Current);
              if (r.ReadUInt32() > 0)
              {
                return r.ReadUInt32();
              }
            }
            else
            {
              r.BaseStream.Seek(1, SeekOrigin.Current);
              r.BaseStream.Seek(r.ReadUInt32(), SeekOrigin.Begin);
            }
            break;
          default:
            throw new Exception("Encountered unknown value type at 0x" + r.BaseStream.Position.ToString("x8"));
        }
      }
      throw new Exception("Node " + name + " was not found.");
    }

    /// <summary>
    /// Reads a UInt16 name count, then each name as a UInt16 length and that many ASCII bytes, and
    /// restores the reader's position so the tree walk can start where it was.
    /// </summary>
    StringCollection ParseNodeNames(UInt32 offset)
    {
      StringCollection names = new StringCollection();
      UInt32 oldOffset = (UInt32)r.BaseStream.Position;
      r.BaseStream.Seek(offset, SeekOrigin.Begin);
      ushort numOfNames = r.ReadUInt16();
      for (ushort i = 0; i < numOfNames; i++) {
        ushort nameLength = r.ReadUInt16();
        names.Add(Encoding.ASCII.GetString(r.ReadBytes(nameLength)));
      }
      r.BaseStream.Seek(oldOffset, SeekOrigin.Begin);
      return names;
    }
  }
}
