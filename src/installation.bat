@echo off
rem Installs the newest version: unpacks the archive downloaded into the Updates folder over the program's folder.
cd /d "%~dp0"
timeout /t 3 /nobreak > nul
for %%f in (Updates\*.zip) do powershell -NoProfile -Command "Expand-Archive -Force -Path '%%f' -DestinationPath '.'"
