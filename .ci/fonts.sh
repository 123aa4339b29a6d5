#!/usr/bin/env bash
# The PDFs look for Windows' font files (arial.ttf, times.ttf, cour.ttf) in the user's font folder,
# which is ~/.fonts under Mono: link the metric-compatible Liberation fonts under those names.
set -eu
src=/usr/share/fonts/truetype/liberation
[ -d "$src" ] || { apt-get update >/dev/null && DEBIAN_FRONTEND=noninteractive apt-get install -y fonts-liberation >/dev/null; }
mkdir -p ~/.fonts
for pair in arial:Sans times:Serif cour:Mono; do
  w=${pair%%:*}; l=Liberation${pair#*:}

  ln -sf $src/$l-Regular.ttf ~/.fonts/$w.ttf
  ln -sf $src/$l-Bold.ttf ~/.fonts/${w}bd.ttf
  ln -sf $src/$l-Italic.ttf ~/.fonts/${w}i.ttf
  ln -sf $src/$l-BoldItalic.ttf ~/.fonts/${w}bi.ttf
done
