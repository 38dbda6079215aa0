/*
 * Declares a callback that receives the Uri of an updated image.
 */
using System;

namespace IXDAVIK.Library
{
    public interface IImageUpdated
    {
        void UpdatedImage(Uri uri);
    }
}
