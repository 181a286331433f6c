#!/bin/bash
# Builds the site (into src/BralaRia/WebSite/bin) and the stand-ins.
set -e
cd "$(dirname "$0")"
for p in src/BralaRia/WebSite/WebSite.csproj stubs/SqlServer stubs/WeixinApi; do
    [ -e "$p" ] && dotnet build -nologo -v q -clp:NoSummary "$p"
done
exit 0
