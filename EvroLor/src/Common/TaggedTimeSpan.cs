/*
 * Holds a start date, an end date, a text tag and a URL as plain settable properties; nothing
 * checks that the start lies before the end.
 */
using System;

namespace Evrolor.Common
{
  public class TaggedTimeSpan
  {
    private DateTime _startdate;
    private DateTime _enddate;
    private String _tag;
    private string _url;

    public DateTime StartDate
    {
      get { return _startdate; }
      set { _startdate = value; }
    }

    public DateTime Enddate
    {
      get { return _enddate; }
      set { _enddate = value; }
    }

    public String Tag
    {
      get { return _tag; }
      set { _tag = value; }
    }

    public string Url
    {
      get { return _url; }
      set { _url = value; }
    }
  }
}
