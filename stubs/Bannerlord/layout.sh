#!/usr/bin/env bash
# Lays out the stand-in for the tactical game (Bannerlord) like a game install; not the game.
#   layout.sh BUILD_DIR GAME_DIR
# BUILD_DIR holds ManagedStarter.exe and the four TaleWorlds assemblies. In GAME_DIR it makes
#   bin/Win64_Shipping_Client/Bannerlord.exe              (the assembly ManagedStarter)
#   bin/Win64_Shipping_Client/TaleWorlds.MountAndBlade.dll
# and, as Starter loads them by "../../Modules\...\X.dll" from bin/Win64_Shipping_Client/, where
# on Linux a backslash is part of a file name, files of these literal names in GAME_DIR itself:
#   Modules\Native\bin\Win64_Shipping_Client\TaleWorlds.MountAndBlade.View.dll
#   Modules\Native\bin\Win64_Shipping_Client\TaleWorlds.MountAndBlade.GauntletUI.dll
#   Modules\CustomBattle\bin\Win64_Shipping_Client\TaleWorlds.MountAndBlade.CustomBattle.dll
set -euo pipefail

build="$1"
game="$2"
bin="$game/bin/Win64_Shipping_Client"

mkdir -p "$bin"
cp "$build/ManagedStarter.exe" "$bin/Bannerlord.exe"
cp "$build/TaleWorlds.MountAndBlade.dll" "$bin/TaleWorlds.MountAndBlade.dll"
cp "$build/TaleWorlds.MountAndBlade.View.dll" "$game/"'Modules\Native\bin\Win64_Shipping_Client\TaleWorlds.MountAndBlade.View.dll'
cp "$build/TaleWorlds.MountAndBlade.GauntletUI.dll" "$game/"'Modules\Native\bin\Win64_Shipping_Client\TaleWorlds.MountAndBlade.GauntletUI.dll'
cp "$build/TaleWorlds.MountAndBlade.CustomBattle.dll" "$game/"'Modules\CustomBattle\bin\Win64_Shipping_Client\TaleWorlds.MountAndBlade.CustomBattle.dll'
