/*
 * Exercises the SimpleJSON node tree: building classes and arrays, writing them as text with or
 * without an indent string and as binary, parsing text back, escaping, and how an array behaves
 * when read past its end.
 */
using System.IO;
using SimpleJSON;
using Xunit;

public class JsonTests
{
   [Fact]
   public void NodesWriteTextAndBinaryAndParseBack()
   {
      JSONClass root = new JSONClass();
      root["name"] = "say \"hi\"\\ \n\tnow";
      JSONArray list = new JSONArray();
      list.Add("", new JSONData(3));
      JSONClass inner = new JSONClass();
      inner["Quantity"] = "1.5";
      list.Add("", inner);
      JSONArray nested = new JSONArray();
      nested.Add("", new JSONData(true));
      list.Add("", nested);
      root.Add("list", list);

      // Both the plain text and the text written with an empty indent must parse back to the same
      // values, and to text equal to the original.
      foreach (string text in new[] { root.ToString(), root.ToString("") })
      {
         JSONNode back = JSON.Parse(text);
         Assert.Equal("say \"hi\"\\ \n\tnow", back["name"].Value);
         Assert.Equal(3, back["list"][0].AsInt);
         Assert.Equal(1.5f, back["list"][1]["Quantity"].AsFloat);
         Assert.True(back["list"][2][0].AsBool);
         Assert.Equal(root.ToString(), back.ToString());
      }

      MemoryStream stream = new MemoryStream();
      root.Serialize(new BinaryWriter(stream));
      BinaryReader reader = new BinaryReader(new MemoryStream(stream.ToArray()));
      // The binary form begins with the class tag, then the child count 2 (name and list), then
      // the first key and the tag of its value.
      Assert.Equal((byte)JSONBinaryTag.Class, reader.ReadByte());
      Assert.Equal(2, reader.ReadInt32());
      Assert.Equal("name", reader.ReadString());
      Assert.Equal((byte)JSONBinaryTag.Value, reader.ReadByte());
   }

   [Fact]
   public void AnArrayReadPastItsEndIsNullAndAppendsWhatIsWrittenThroughIt()
   {
      JSONArray list = new JSONArray();
      list.Add("", new JSONData("a"));

      // Index 4 is past the single item: the node returned compares equal to null yet can still be
      // read, with AsInt giving 0, and writing into it appends to the list.
      JSONNode past = list[4];
      Assert.True(past == null);
      Assert.Equal(0, past.AsInt);
      past[0] = new JSONData("b");

      Assert.Equal(2, list.Count);
      Assert.Equal("b", list[1].Value);
   }

   [Fact]
   public void EscapesAreWrittenAndRead()
   {
      Assert.Equal("a\\\"b\\\\c\\nd\\re\\tf", JSONNode.Escape("a\"b\\c\nd\re\tf"));
      Assert.Equal("A/\"", JSON.Parse("\"\\u0041\\/\\\"\"").Value);
      Assert.Equal("12", JSON.Parse("[ 12 ]")[0].Value);
      // An unclosed bracket makes Parse throw a plain System.Exception.
      Assert.Throws<System.Exception>(() => JSON.Parse("{\"a\": [1, 2}"));
   }
}
