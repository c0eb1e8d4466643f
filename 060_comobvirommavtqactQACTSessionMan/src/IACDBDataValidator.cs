namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Marks the session manager as the validator of the ACDB data it holds; the validation
    /// itself runs through the data processors it implements beside this one.
    /// </summary>
    public interface IACDBDataValidator
    {
    }
}
