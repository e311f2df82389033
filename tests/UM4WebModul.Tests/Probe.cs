using System;
using System.Configuration;
using System.Reflection;
using Xunit;
public class Probe
{
    [Fact]
    public void P()
    {
        var cs = ConfigurationManager.ConnectionStrings;
        string s = "file=" + AppDomain.CurrentDomain.SetupInformation.ConfigurationFile + " count=" + cs.Count + " evro=" + (cs["EvroLor"]?.ConnectionString ?? "null");
        for (Type t = cs.GetType(); t != null; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                s += "\n" + t.Name + "." + f.Name + ":" + f.FieldType.Name;
        var e = cs["EvroLor"];
        if (e != null) for (Type t = e.GetType(); t != null; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                s += "\nE " + t.Name + "." + f.Name + ":" + f.FieldType.Name;
        Assert.True(false, s);
    }
}
