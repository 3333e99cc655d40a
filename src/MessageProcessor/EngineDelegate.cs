/*
 * Callback signature that passes a single integer percent value to its handler.
 */
namespace DalneTec.MessageProcessor
{
    public delegate void DownloaderPercentChange(int percent);
}
