namespace CalneDor.Stitching
{
   using System;
   using Base;
   using Base.ColorManagement;
   using Base.Pictures;

   /// <summary>
   ///   Runs a photometric function over every pixel of a spatial picture in memory: the samples
   ///   of each pixel are read as a <see cref="Color64" />, mapped, and written back at the
   ///   picture's bit depth (integer depths are rounded and clamped to their range).
   /// </summary>
   internal static class PhotometricPictureMapper
   {
      /// <summary>
      ///   Maps the pixels of <paramref name="picture" /> in place. With <paramref name="centered" />
      ///   the location handed to <paramref name="map" /> is relative to the picture centre.
      /// </summary>
      public static void Map(SpatialPicture picture, bool centered, Func<FloatingPoint, Color64, Color64> map)
      {
         Core.Checks.CheckNotNull(picture);
         Core.Checks.CheckNotNull(map);

         int planes = picture.Planes, width = picture.Width, height = picture.Height;
         double offsetX = centered ? (width - 1) / 2.0 : 0.0;
         double offsetY = centered ? (height - 1) / 2.0 : 0.0;
         object data = picture.Data;

         for (int y = 0; y < height; y++)
         {
            for (int x = 0; x < width; x++)
            {
               double v1 = Read(data, 0, y, x);
               double v2 = planes > 1 ? Read(data, 1, y, x) : v1;
               double v3 = planes > 2 ? Read(data, 2, y, x) : v1;

               Color64 color = map(new FloatingPoint(x - offsetX, y - offsetY), new Color64(v1, v2, v3, ColorSpace.Rgb));

               if (planes == 1)
               {
                  Write(data, 0, y, x, color.Channel1);
                  continue;
               }

               Write(data, 0, y, x, color.Channel1);
               Write(data, 1, y, x, color.Channel2);
               if (planes > 2)
                  Write(data, 2, y, x, color.Channel3);
            }
         }
      }

      static double Read(object data, int plane, int y, int x)
      {
         switch (data)
         {
            case byte[,,] bytes: return bytes[plane, y, x];
            case ushort[,,] words: return words[plane, y, x];
            case float[,,] singles: return singles[plane, y, x];
            case double[,,] doubles: return doubles[plane, y, x];
            default: throw new NotSupportedException(data == null ? "null" : data.GetType().Name);
         }
      }

      static void Write(object data, int plane, int y, int x, double value)
      {
         switch (data)
         {
            case byte[,,] bytes: bytes[plane, y, x] = (byte)System.Math.Round(System.Math.Min(System.Math.Max(value, 0), byte.MaxValue)); break;
            case ushort[,,] words: words[plane, y, x] = (ushort)System.Math.Round(System.Math.Min(System.Math.Max(value, 0), ushort.MaxValue)); break;
            case float[,,] singles: singles[plane, y, x] = (float)value; break;
            case double[,,] doubles: doubles[plane, y, x] = value; break;
            default: throw new NotSupportedException(data == null ? "null" : data.GetType().Name);
         }
      }
   }
}
