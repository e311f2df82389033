namespace Evrolor.Common.Licence
{
    /// <summary>
    /// Ein Lizenzmodul hält die Infos, was lizenziert ist
    /// </summary>
    public interface ILizenzmodul
    {
    }
}
