/*
 * Declares the handler signature for the connection events raised by SvcConnection.
 */
namespace SRTM
{
    public delegate void ConnectionEventHandler(object sender, ConnectionEventArgs e);
}
