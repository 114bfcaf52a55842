using System;

public delegate void SimpleCallback();
