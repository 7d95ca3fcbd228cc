#!/bin/bash
# Stand-in of the game's web servers: rebuilds the media and charts of data/ (needs sox, lame, ffmpeg).
# The lists in data/lists/ and data/mobile/_version.json are written by hand and left alone.
set -euo pipefail
cd "$(dirname "$0")/data"
T=$(mktemp -d); trap 'rm -rf "$T"' EXIT
Y=uploadFiles/res/yule K=uploadFiles/res/kaoji
mkdir -p $Y $K uploadFiles/res/media uploadFiles/res/jmmedia uploadFiles/avatar

# drum hits
sox -n -r 44100 -c 1 $T/kick.wav synth 0.18 sine 130:45 fade 0 0.18 0.16 vol 0.9
sox -n -r 44100 -c 1 $T/snare.wav synth 0.14 noise lowpass 5000 fade 0 0.14 0.13 vol 0.45
sox -n -r 44100 -c 1 $T/hat.wav synth 0.05 noise highpass 7000 fade 0 0.05 0.045 vol 0.2
# song NAME BEAT_SECONDS BEATS: kick on odd beats, snare on even ones, a hat on each off-beat
song() {
  local parts=() i hit
  for ((i = 0; i < $3; i++)); do
    hit=kick; ((i % 2)) && hit=snare
    sox $T/$hit.wav $T/a$i.wav pad 0 1 trim 0 "$(echo "$2/2" | bc -l)"
    sox $T/hat.wav $T/b$i.wav pad 0 1 trim 0 "$(echo "$2/2" | bc -l)"
    parts+=($T/a$i.wav $T/b$i.wav)
  done
  sox "${parts[@]}" $T/s.wav
  lame --quiet -t -b 32 -m m $T/s.wav $1
}
# chart FILE NAME SPEED then "time:key" pairs (ms); notes are grouped into one track per key
chart() {
  local f=$1 name=$2 speed=$3; shift 3
  local keys=() k q n=$# out tr first=1
  for q in "$@"; do k=${q#*:}; [[ " ${keys[*]} " == *" $k "* ]] || keys+=("$k"); done
  out="{\"_Tick\":480,\"_Count\":$n,\"_Name\":\"$name\",\"_Author\":\"Test\",\"_Speed\":$speed,\"_1TickSecond\":$(printf '%.8f' "$(echo "60/$speed/480" | bc -l)"),\"_Jiepai\":[4,4],\"_TrackList\":["
  for k in "${keys[@]}"; do
    tr=""; for q in "$@"; do [[ ${q#*:} == "$k" ]] && tr+="${tr:+,}{\"_yfTime\":${q%%:*},\"_yfKey\":\"$k\"}"; done
    [[ $first ]] || out+=","; first=
    out+="{\"_trackKey\":\"$k\",\"_trackList\":[$tr]}"
  done
  echo "$out]}" > "$f"
}
MAIN=(30 32 34 35 37 39) SIDE=(31 33 36 38 3a)
# charts for a song: easy (every other beat), normal (every beat, side drums between), hard (half beats, doubles)
charts() {
  local base=$1 name=$2 speed=$3 start=$4 step=$5 count=$6 j=() p=() h=() i t
  for ((i = 0; i < count; i++)); do
    t=$((start + i * step))
    ((i % 2)) || j+=("$t:${MAIN[i % 6]}")
    p+=("$t:${MAIN[i % 6]}")
    ((i + 1 < count)) && p+=("$((t + step / 2)):${SIDE[i % 5]}")
    h+=("$t:${MAIN[i % 6]}" "$t:${MAIN[(i + 3) % 6]}")
    ((i + 1 < count)) && h+=("$((t + step / 2)):${MAIN[(i + 1) % 6]}" "$((t + step / 2)):${SIDE[(i + 1) % 5]}")
  done
  chart $Y/${base}_j.json "$name" $speed "${j[@]}"
  chart $Y/${base}_p.json "$name" $speed "${p[@]}"
  chart $Y/${base}_k.json "$name" $speed "${h[@]}"
}
song $Y/beat1.mp3 0.5 10   # 120 bpm, 5 s
song $Y/beat2.mp3 0.6 9    # 100 bpm, 5.4 s
charts beat1 "Beat One" 120 2500 500 5
charts beat2 "Beat Two" 100 2400 600 5
# exam: 120 bpm, 9 s, two notes in each beat (every 250 ms) through four bars
song $K/exam1.mp3 0.5 18
e=(); for ((i = 1; i <= 32; i++)); do e+=("$((i * 250)):${MAIN[(i - 1) % 6]}"); done
chart $K/exam1.json "Exam One" 120 "${e[@]}"

# videos with covers, and the avatar
vid() { ffmpeg -loglevel error -y -f lavfi -i "$2=size=160x90:rate=10" -t 2 -c:v libx264 -preset veryslow -crf 38 -pix_fmt yuv420p -movflags +faststart -an $1; }
vid uploadFiles/res/media/lesson1.mp4 testsrc
vid uploadFiles/res/jmmedia/show1.mp4 testsrc2
ffmpeg -loglevel error -y -f lavfi -i testsrc=size=160x90 -frames:v 1 uploadFiles/res/media/lesson1.png
ffmpeg -loglevel error -y -f lavfi -i testsrc2=size=160x90 -frames:v 1 uploadFiles/res/jmmedia/show1.png
ffmpeg -loglevel error -y -f lavfi -i "color=c=0x3399cc:s=64x64" -vf "drawbox=x=16:y=12:w=32:h=32:color=0xffcc99:t=fill,drawbox=x=8:y=48:w=48:h=16:color=0xffffff:t=fill" -frames:v 1 uploadFiles/avatar/head.png
ls -l $Y $K uploadFiles/res/media uploadFiles/res/jmmedia uploadFiles/avatar
