using System.Collections.Generic;
using UnityEngine;

// Places the elements' textures in a size x size sheet: x right, y down from the top-left, whole pixels.
// Each returns one rect per element, in the order given, or null (atlasSize zero) if they don't all fit.
// Spacing is kept by packing every texture with `spacing` more pixels on its right and bottom into a
// sheet that much bigger, so it lies between the textures but not at the sheet's edges.
public static class AtlasPacker
{
  //Public Functions:
  // Shelves: rows filled left to right, tallest element first.
  public static Rect[] Pack_MethodA(AtlasElement[] elements, int size, int spacing, out Point atlasSize)
  {
    // Local vars:
    int[] w, h;
    // Negative spacing counts as 0. With size 64 and spacing 2, s is 66, so a 64-pixel texture
    // padded to 66 still fits.
    int pad = Mathf.Max(spacing, 0), s = size + pad, x = 0, y = 0, rowHeight = 0;
    List<int> order = Order(elements, pad, false, out w, out h);
    Rect[] rects = new Rect[elements.Length];

    // Fill the shelves:
    foreach (int i in order)
    {
      // It doesn't fit the rest of the row, so a new shelf starts under the tallest element so
      // far.
      if (x + w[i] > s) { x = 0; y += rowHeight; rowHeight = 0; }
      // Too wide even on an empty row, or past the bottom: nothing more fits.
      if (x + w[i] > s || y + h[i] > s) { return Fail(out atlasSize); }
      rects[i] = new Rect(x, y, w[i] - pad, h[i] - pad);
      x += w[i];
      rowHeight = Mathf.Max(rowHeight, h[i]);
    }
    return Done(rects, out atlasSize);
  }

  // Skyline: each element, tallest first, at the lowest (smallest y), then left-most, place on the skyline.
  public static Rect[] Pack_MethodC(AtlasElement[] elements, int size, int spacing, out Point atlasSize)
  {
    // Local vars:
    int[] w, h;
    int pad = Mathf.Max(spacing, 0), s = size + pad;
    List<int> order = Order(elements, pad, false, out w, out h);
    int[] skyline = new int[s]; // Used depth of each pixel column.
    Rect[] rects = new Rect[elements.Length];

    // Place each on the skyline, trying the columns where it steps:
    foreach (int i in order)
    {
      int bestX = -1, bestY = s;
      for (int x = 0; x + w[i] <= s; x++)
      {
        // Starting one column further left on the same height never gives a larger y, so only x 0
        // and the steps are tried.
        if (x > 0 && skyline[x] == skyline[x - 1]) { continue; }
        int y = 0;
        // Stops once y reaches bestY, as that spot can no longer win.
        for (int k = x; k < x + w[i] && y < bestY; k++) { y = Mathf.Max(y, skyline[k]); }
        // Strict less keeps the left-most of equal heights.
        if (y < bestY && y + h[i] <= s) { bestX = x; bestY = y; }
      }
      if (bestX < 0) { return Fail(out atlasSize); }
      // The whole width is raised to the element's bottom, so any space left under it is never
      // used again.
      for (int k = bestX; k < bestX + w[i]; k++) { skyline[k] = bestY + h[i]; }
      rects[i] = new Rect(bestX, bestY, w[i] - pad, h[i] - pad);
    }
    return Done(rects, out atlasSize);
  }

  // Maximal free rectangles, largest element first; heuristic: 0 best short side fit, 1 best long side fit,
  // 2 best area fit, 3 bottom-left, 4 contact point (any other value: 0). An element is turned by 90 degrees where
  // only that fits or it scores better; the turns are made on the elements only when all of them fit.
  public static Rect[] Pack_MethodD(AtlasElement[] elements, int size, int heuristic, int spacing, out Point atlasSize)
  {
    // Local vars:
    int[] w, h;
    int pad = Mathf.Max(spacing, 0), s = size + pad;
    List<int> order = Order(elements, pad, true, out w, out h);
    List<Rect> free = new List<Rect> { new Rect(0, 0, s, s) }, used = new List<Rect>();
    Rect[] rects = new Rect[elements.Length];
    bool[] turned = new bool[elements.Length];

    // Place each where it scores best:
    foreach (int i in order)
    {
      Rect best = new Rect();
      long bestScore = long.MaxValue;
      foreach (Rect f in free)
      {
        for (int t = 0; t < 2; t++)
        {
          int rw = t == 0 ? w[i] : h[i], rh = t == 0 ? h[i] : w[i];
          // A square gives the same rect when turned, so it is tried once.
          if (rw > f.width || rh > f.height || (t == 1 && rw == rh)) { continue; }
          Rect r = new Rect(f.x, f.y, rw, rh);
          long score = Score(heuristic, f, r, used, s);
          // Strict less keeps the first free rect and the unturned way on ties.
          if (score < bestScore) { bestScore = score; best = r; turned[i] = t == 1; }
        }
      }
      // Fails before any element is turned, so a failed try leaves the rotations as they were.
      if (bestScore == long.MaxValue) { return Fail(out atlasSize); }
      Split(free, best);
      used.Add(best);
      rects[i] = new Rect(best.x, best.y, best.width - pad, best.height - pad);
    }

    // Turn the elements placed turned:
    for (int i = 0; i < elements.Length; i++)
    {
      if (turned[i]) { elements[i].RotateImage(); elements[i].RotatePosition(); }
    }
    return Done(rects, out atlasSize);
  }

  //Private Functions:
  // Padded sizes and the packing order (by height then width, or by area, largest first; ties as given).
  private static List<int> Order(AtlasElement[] elements, int pad, bool byArea, out int[] w, out int[] h)
  {
    w = new int[elements.Length];
    h = new int[elements.Length];
    long[] key = new long[elements.Length];
    List<int> order = new List<int>();
    for (int i = 0; i < elements.Length; i++)
    {
      w[i] = elements[i].texture.width + pad;
      h[i] = elements[i].texture.height + pad;
      // Height in the high 32 bits, width in the low: height 10, width 20 gives 10 * 2^32 + 20,
      // ranking by height, then width.
      key[i] = byArea ? (long)w[i] * h[i] : ((long)h[i] << 32) + w[i];
      order.Add(i);
    }
    // Largest key first; equal keys keep the input order, which List.Sort alone does not promise.
    order.Sort((a, b) => key[a] != key[b] ? key[b].CompareTo(key[a]) : a.CompareTo(b));
    return order;
  }

  // Lower is better: the heuristic's main score, then its tie-breaker.
  private static long Score(int heuristic, Rect f, Rect r, List<Rect> used, int s)
  {
    long dw = (long)(f.width - r.width), dh = (long)(f.height - r.height);
    long shortFit = System.Math.Min(dw, dh), longFit = System.Math.Max(dw, dh);
    switch (heuristic)
    {
      // The shift puts the main score above the tie-breaker; this holds while both stay below
      // 2^31.
      case 1: return (longFit << 32) + shortFit;
      case 2: return ((((long)f.width * (long)f.height) - ((long)r.width * (long)r.height)) << 32) + shortFit;
      // Smallest yMax, then smallest x.
      case 3: return ((long)r.yMax << 32) + (long)r.x;
      // Negated so more contact scores lower.
      case 4: return -(long)Contact(r, used, s);
      default: return (shortFit << 32) + longFit;
    }
  }

  // Length of r's edges that touch the sheet's edges or the rects already placed.
  private static int Contact(Rect r, List<Rect> used, int s)
  {
    int score = 0;
    // s here is the padded sheet side.
    if (r.x == 0 || r.xMax == s) { score += (int)r.height; }
    if (r.y == 0 || r.yMax == s) { score += (int)r.width; }
    foreach (Rect u in used)
    {
      // Max(0) drops neighbours that only meet at a corner or don't share the edge at all.
      if (u.x == r.xMax || u.xMax == r.x) { score += Mathf.Max(0, (int)(Mathf.Min(u.yMax, r.yMax) - Mathf.Max(u.y, r.y))); }
      if (u.y == r.yMax || u.yMax == r.y) { score += Mathf.Max(0, (int)(Mathf.Min(u.xMax, r.xMax) - Mathf.Max(u.x, r.x))); }
    }
    return score;
  }

  // Cuts the placed rect out of the free rects, then drops those that lie inside another.
  private static void Split(List<Rect> free, Rect u)
  {
    for (int i = free.Count - 1; i >= 0; i--)
    {
      Rect f = free[i];
      if (u.x >= f.xMax || u.xMax <= f.x || u.y >= f.yMax || u.yMax <= f.y) { continue; }
      free.RemoveAt(i);
      // The up to four pieces overlap each other; the pass below removes any that lie inside
      // another.
      if (u.x > f.x) { free.Add(new Rect(f.x, f.y, u.x - f.x, f.height)); }
      if (u.xMax < f.xMax) { free.Add(new Rect(u.xMax, f.y, f.xMax - u.xMax, f.height)); }
      if (u.y > f.y) { free.Add(new Rect(f.x, f.y, f.width, u.y - f.y)); }
      if (u.yMax < f.yMax) { free.Add(new Rect(f.x, u.yMax, f.width, f.yMax - u.yMax)); }
    }
    for (int i = free.Count - 1; i >= 0; i--)
    {
      for (int j = 0; j < free.Count; j++)
      {
        Rect a = free[i], b = free[j];
        // Of two equal rects the later one is removed first, after which the other lies inside
        // nothing, so one stays.
        if (i != j && a.x >= b.x && a.y >= b.y && a.xMax <= b.xMax && a.yMax <= b.yMax) { free.RemoveAt(i); break; }
      }
    }
  }

  private static Rect[] Done(Rect[] rects, out Point atlasSize)
  {
    int w = 0, h = 0;
    // The extent of the unpadded rects, so it can be smaller than the sheet; no rects give 0 by 0.
    foreach (Rect r in rects) { w = Mathf.Max(w, (int)r.xMax); h = Mathf.Max(h, (int)r.yMax); }
    atlasSize = new Point(w, h);
    return rects;
  }

  private static Rect[] Fail(out Point atlasSize)
  {
    atlasSize = Point.zero;
    return null;
  }
}

public static class AtlasElementListExtensions
{
  //Public Functions:
  public static void SetDefaultRotations(this List<AtlasElement> elements)
  {
    foreach (AtlasElement element in elements) { element.SetDefault(); }
  }

  // Gives rects[j], in order, to the elements holding a texture: the ones Atlas hands the packer.
  public static void SetAllPositions(this List<AtlasElement> elements, Rect[] rects)
  {
    for (int i = 0, j = 0; i < elements.Count && j < rects.Length; i++)
    {
      if (elements[i].texture) { elements[i].position = rects[j++]; }
    }
  }
}
