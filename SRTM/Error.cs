/*
 * Callback signature for passing an exception to a subscriber.
 */
using System;
namespace SRTM
{
    public delegate void Error(Exception ex); 
}
