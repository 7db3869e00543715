/*
 * Callback signature that hands a VMData result to its subscriber.
 */
namespace SRTM
{
    public delegate void DataReady(VMData data);
}
