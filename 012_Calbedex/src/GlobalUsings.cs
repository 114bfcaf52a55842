// The System namespaces, which 012's callers name without a using.
global using System;
global using System.Collections.Generic;
global using System.Threading;
global using System.Threading.Tasks;
