using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using Xunit;

namespace Calbedex.Tests.Fonts
{
    // The sheet exporter hands a drawing's shapes to LogForwarder: Validate shrinks the images the
    // package holds at more than 1000 pixels per inch to 600, Export lays the shapes out as a print job.
    public class PrintJobTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AJobWithoutShapesOrOutputFolderIsRefused(bool withShapes)
        {
            var shapes = new List<ShapeBase>();
            if (withShapes)
            {
                shapes.Add(new Mesh2(0, 0, 1, 0));
            }
            string output = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "out.pdf");
            Assert.Throws<ExportException>(() => LogForwarder.Export(shapes, new List<DrawingIo.BlockRecord>(), output, new ViewerSettings()));
        }

        [Fact]
        public void AnImageDrawnTooFineIsShrunkInThePackageAndInTheShape()
        {
            byte[] png;
            using (var bitmap = new SKBitmap(200, 100))
            {
                png = bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
            }
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                File.WriteAllBytes(Path.Combine(dir, "a.jpg"), png);
                File.WriteAllBytes(Path.Combine(dir, "b.jpg"), png);
                // 200 x 100 pixels on 2 x 1 millimetres: about 2540 pixels per inch.
                var mesh = new Mesh2(0, 0, 1, 0, png);
                mesh.Vertices.AddRange(new[] { new Vector2(0, 0), new Vector2(0.002, 0.001) });
                var shapes = new List<ShapeBase> { mesh };

                Assert.True(LogForwarder.Validate(dir, shapes));
                using (var resized = SKBitmap.Decode(File.ReadAllBytes(Path.Combine(dir, "b.jpg"))))
                {
                    Assert.Equal(new[] { 47, 23 }, new[] { resized.Width, resized.Height });
                }
                Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "a.jpg")), ((Mesh2)shapes[0]).Payload);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
