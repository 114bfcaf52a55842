#pragma warning disable
#nullable disable

public delegate void CompletionCallback();
