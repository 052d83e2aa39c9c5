#!/usr/bin/env bash
# Installs what GalroZo's programs and tests need on a new Debian machine. Run as root; it is
# idempotent and reaches only Debian's and NuGet's package registries.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)

# Mono runs the two Windows Forms apps (net48) and their tests; libgdiplus draws for them and
# Xvfb gives them a display. The SQL Server stand-in runs on the system's SQLite library.
packages=(mono-devel libgdiplus xvfb xauth libsqlite3-dev)
missing=()
for p in "${packages[@]}"; do
  dpkg -s "$p" >/dev/null 2>&1 || missing+=("$p")
done
if ((${#missing[@]})); then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}"
fi

# The server runs on the ASP.NET Core 8 shared runtime, which NuGet serves as runtime packs.
version=8.0.31
dotnet_root=$(dirname "$(readlink -f "$(command -v dotnet)")")
case "$(uname -m)" in
  aarch64 | arm64) rid=linux-arm64 ;;
  *) rid=linux-x64 ;;
esac
if [[ ! -f "$dotnet_root/shared/Microsoft.AspNetCore.App/$version/Microsoft.AspNetCore.dll" ]]; then
  work=$(mktemp -d)
  cat > "$work/runtime.csproj" <<XML
<Project Sdk="Microsoft.NET.Sdk">
  <PropertyGroup><TargetFramework>netstandard2.0</TargetFramework></PropertyGroup>
  <ItemGroup>
    <PackageDownload Include="Microsoft.NETCore.App.Runtime.$rid" Version="[$version]" />
    <PackageDownload Include="Microsoft.AspNetCore.App.Runtime.$rid" Version="[$version]" />
  </ItemGroup>
</Project>
XML
  dotnet restore "$work/runtime.csproj" --packages "$work/packages" >/dev/null
  for framework in Microsoft.NETCore.App Microsoft.AspNetCore.App; do
    pack="$work/packages/$(echo "$framework.Runtime.$rid" | tr '[:upper:]' '[:lower:]')/$version/runtimes/$rid"
    target="$dotnet_root/shared/$framework/$version"
    mkdir -p "$target"
    cp -r "$pack/lib/net8.0/." "$target/"
    [[ -d "$pack/native" ]] && cp -r "$pack/native/." "$target/"
  done
  rm -rf "$work"
fi

# The SQL Server stand-in's default instance (see stubs/SqlServer).
bash "$here/../stubs/SqlServer/install.sh"
