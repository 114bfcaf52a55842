// The SolteNex namespaces, which 009's callers name without a using.
global using SolteNex;
