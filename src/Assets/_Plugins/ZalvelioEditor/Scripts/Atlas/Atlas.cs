/*
 * Packs a list of atlas elements into one sheet, either by trying packing methods and sheet sizes
 * and keeping the result whose width and height average smallest, or with one method and size the
 * caller chooses. Both entry points pass only the elements that have a texture to AtlasPacker
 * through GetPackRects, then write the returned rectangles back with SetAllPositions. Element
 * rotations are reset before every packing pass, so each attempt starts from the same elements.
 */
using System.Collections.Generic;
using Talvolor;
using UnityEngine;

public static class Atlas
{
  public static void DestroyTexture(Texture2D texture)
  {
    texture = null;
  }

  public static void PackTextures(ref List<AtlasElement> elements, out int usedMethod, out int usedSize, int spacing, out Point atlasSize)
  {
    // Local vars:
    atlasSize = Point.zero;
    usedMethod = 0;
    usedSize = 32; // Minimal size a sheet must have.
    if (elements == null || elements.Count == 0) { return; }

    // Set common data:
    Rect[] rects;

    int[] methods = new int[] { 0, 1, 2, 3, 4, 5, 6, 7 };
    int[] sizes = new int[] { 32, 64, 128, 256, 512, 1024, 2048, 4096 };
    float bestMagnitude = -1;
    // Method 0 means nothing has fitted yet, so the search starts at 1 and tries methods 1 to 7
    // against every size; during the search usedSize holds an index into sizes, not a pixel size.
    for (int i = 1; i < methods.Length; i++)
    {
      for (int j = 0; j < sizes.Length; j++)
      {
        //Get rects:
        elements.SetDefaultRotations();
        Point packedSize;
        rects = GetPackRects(ref elements, i, sizes[j], spacing, out packedSize);

        //Get info:
        if (rects == null) { continue; }
        // A result is scored by the mean of its sides, so a 256 by 128 packing scores 192; the
        // strict comparison below keeps the earliest method and smallest size on ties.
        float magnitude = SizeMagnitude(packedSize);

        //Memorize:
        if (usedMethod == 0) { usedMethod = i; usedSize = j; bestMagnitude = magnitude; }
        else if (magnitude < bestMagnitude) { usedMethod = i; usedSize = j; bestMagnitude = magnitude; }
      }
    }
    elements.SetDefaultRotations();
    // Turns the winning index into pixels, so index 3 becomes 256; with no winner usedSize keeps
    // its initial 32.
    if (usedMethod != 0) { usedSize = sizes[usedSize]; }

    // Set atlas and return rects:
    rects = GetPackRects(ref elements, usedMethod, usedSize, spacing, out atlasSize);
    if (rects != null) { elements.SetAllPositions(rects); }
    else { Debug.Log("Either something went wrong or textures don't fit in the package!"); }
  }

  /// <summary>
  /// Packs with a method and maximum size chosen by the caller; method 0 returns early with
  /// atlasSize left at zero.
  /// </summary>
  public static void PackTextures(ref List<AtlasElement> elements, int method, int maxSize, int spacing, out Point atlasSize)
  {
    // Local vars:
    atlasSize = Point.zero;
    if (elements == null || elements.Count == 0) { return; }


    // Set common data:
    Rect[] rects = null;
    if (method == 0) { return; }
    elements.SetDefaultRotations();
    rects = GetPackRects(ref elements, method, maxSize, spacing, out atlasSize);

    // Set atlas and return rects:
    if (rects != null) { elements.SetAllPositions(rects); }
    else { Debug.Log("Either something went wrong or textures don't fit in the package!"); }
  }

  private static Rect[] GetPackRects(ref List<AtlasElement> elements, int method, int size, int spacing, out Point atlasSize)
  {
    // Method 1 uses Pack_MethodA and 2 uses Pack_MethodC; any other value goes to Pack_MethodD
    // with the method minus 3, so methods 3 to 7 pass 0 to 4.
    switch (method)
    {
      case 1: return AtlasPacker.Pack_MethodA(GetContainedElements(elements), size, spacing, out atlasSize);
      case 2: return AtlasPacker.Pack_MethodC(GetContainedElements(elements), size, spacing, out atlasSize);
      default: return AtlasPacker.Pack_MethodD(GetContainedElements(elements), size, method - 3, spacing, out atlasSize);
    }
  }

  private static AtlasElement[] GetContainedElements(List<AtlasElement> elements)
  {
    List<AtlasElement> containedElements = new List<AtlasElement>();
    for (int i = 0; i < elements.Count; i++)
    {
      // Skips elements whose texture is missing or destroyed, which is the rotated copy when the
      // element is rotated, so the packer may receive fewer entries than the list holds.
      if (elements[i].texture) { containedElements.Add(elements[i]); }
    }
    return containedElements.ToArray();
  }

  public static float SizeMagnitude(Point size)
  {
    return (size.x + size.y) * 0.5f;
  }
}
