// 004's callers name 007's Logger (built from 007_Calbedex/src/Logger.cs) by its 004 name.
global using DiagnosticLogger = Logger;
