/*
 * Declares pushing a byte array to a path on the phone.
 */
namespace obviro.mm.avt.QACT.Controller
{
    public interface IFileTransferService
    {
        QACTRESULT PushFileToPhone(byte[] fileData, string phonePath);
    }
}
