#!/bin/sh
# Test stand-in for ImageMagick's magick.exe: runs Debian's ImageMagick (magick, else convert) with
# the same arguments, writing .bmp outputs as BMP3, the bitmap form libgdiplus (Mono's GDI+) reads.
prog=/usr/bin/convert
[ -x /usr/bin/magick ] && prog=/usr/bin/magick
n=$#; i=0
for a; do
  i=$((i + 1))
  if [ $i -eq $n ]; then
    case "$a" in *.bmp|*.BMP) a="BMP3:$a" ;; esac
  fi
  set -- "$@" "$a"; shift
done
exec "$prog" "$@"
