namespace QACT_v3.ImageFileWizard
{
    /// <summary>
    /// Pages of the image file wizard and of the conversion wizard. The numbering starts at zero
    /// and follows the order of the steps, so reordering members changes the numeric values.
    /// </summary>
    public enum PageType
    {
        START = 0,     //Here for completion.
        WORKSPACE,
        IMAGE,         //Selection of QCN image to edit or the creation of a new one.
        CONFIG,        //Selection of the QCN-Configuration block.
        OUTPUTPATH,    //Selection of the output file path.
        SUMMARY,       //Confirmation of user Inputs. 
        SELECTFILE,            //Conversion wizard: selection of the file to convert.
        SEL_CONVERSION_TYPE    //Conversion wizard: selection of the conversion type.
    }
}
