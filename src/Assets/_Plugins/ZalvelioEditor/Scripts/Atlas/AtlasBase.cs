/*
 * Rebuilds atlas elements from a packed atlas texture and its coding text, one element per
 * newline-separated line, copying each part's pixels out of the atlas; single-line encoding and
 * field lookups are handed to Generic.
 */
using Talvolor;
using UnityEngine;

public class AtlasBase 
{
  public static AtlasElement[] GetElements(Texture2D atlas, TextAsset codings)
  {
    string[] lines = codings.text.Split(new char[] {'\n'});
    AtlasElement[] list = new AtlasElement[lines.Length];
    for (int i = 0; i < list.Length; i++)
    {
      list[i] = DecodeLine(lines[i]);

      //Obtain Pixels:
      list[i].texture = new Texture2D((int)list[i].position.width, (int)list[i].position.height, TextureFormat.ARGB32, false);
      // Coding rects count y from the top while GetPixels counts rows from the bottom, so the read
      // starts at atlas height minus y minus rect height; in a 512-high atlas, a 32-high part at y
      // 10 is read from row 470.
      list[i].SetPixels(atlas.GetPixels((int)list[i].position.x, atlas.height - (int)list[i].position.y - (int)list[i].position.height, (int)list[i].position.width, (int)list[i].position.height));
    }
    return list;
  }

  public static string EncodeLine(AtlasElement element)
  {
    return Generic.TexturePartEncode(element.name, element.position, element.isRotated);
  }

  public static AtlasElement DecodeLine(string codingLine)
  {
    string texName; Rect texPosition; bool isRotated;
    Generic.TexturePartDecode(codingLine, out texName, out texPosition, out isRotated);
    return new AtlasElement(null, texName, texPosition, isRotated);
  }

  public static string GetTextureName(string codingLine)
  {
    return Generic.GetId(codingLine);
  }

  public static Rect GetPosition(string codingLine)
  {
    return Generic.GetRect(codingLine);
  }

  public static bool GetIsRotated(string codingLine)
  {
    return Generic.GetRotated(codingLine);
  }
}
