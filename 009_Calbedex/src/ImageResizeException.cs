using System;

/// <summary>
/// Thrown by ImageProcessor.ResizeImage when an image cannot be decoded or resized.
/// </summary>
internal sealed class ImageResizeException : Exception
{
}
