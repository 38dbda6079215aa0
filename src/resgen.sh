#!/bin/bash
# Stand-in for Xamarin.Android's Resource.designer.cs generation: aapt R.java -> C#. Usage: resgen.sh OUTDIR
set -e
SRC=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
OUT=$(mkdir -p "$1" && cd "$1" && pwd)
rm -rf "$OUT/res" "$OUT/gen"
for f in $(cd "$SRC/Resources" && find . -type f); do
	d="$OUT/res/$(dirname "$f")"; mkdir -p "$d"; b=$(basename "$f"); cp "$SRC/Resources/$f" "$d/${b,,}"
done
mkdir -p "$OUT/gen"
aapt package -f -m -J "$OUT/gen" -M "$SRC/Properties/AndroidManifest.xml" -S "$OUT/res" -I /usr/share/android-framework-res/framework-res.apk
LAY=""
for f in "$SRC"/Resources/layout/*.xml; do n=$(basename "$f" .xml); LAY+="s/ int ${n,,}=/ int $n=/;"; done
{
	echo '[assembly: Android.Runtime.ResourceDesigner("ValvaNex.Resource", IsApplication=true)]'
	echo 'namespace ValvaNex {'
	echo 'public partial class Resource {'
	find "$OUT/gen" -name R.java -exec cat {} + | sed -n '/public static final class/,/^    }/p' |
		sed -E '/^ *\/\*|^ *\*|^ *$/d; s/public static final class attr /public partial class Attribute /;
			s/public static final class (.)/public partial class \u\1/; s/public static final int/public const int/' |
		sed -E "/class Layout/,/}/{$LAY}"
	echo '}'
	echo '}'
} > "$OUT/Resource.designer.cs"
