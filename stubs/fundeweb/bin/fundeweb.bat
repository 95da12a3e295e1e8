@echo off
start "" "%~dp0..\eclipse\eclipse.exe"
