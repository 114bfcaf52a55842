#pragma warning disable
#nullable disable

internal interface ILogSink {
    void Log(string p0);
}
