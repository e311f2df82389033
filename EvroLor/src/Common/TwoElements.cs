/*
 * Pairs a line and a column number; Equals counts two instances as equal when both numbers match.
 */
using System;

namespace Evrolor.Common
{
  public class TwoElements : IEquatable<TwoElements>
  {
    public TwoElements(Int32 l, Int32 c)
    {
      Line = l;
      Columnn = c;
    }

    public Int32 Line { get; set; }
    public Int32 Columnn { get; set; }

    public bool Equals(TwoElements other)
    {
      return Line == other.Line && Columnn == other.Columnn;
    }
  }
}
