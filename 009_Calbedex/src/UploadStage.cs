/// <summary>
/// The upload's progress stages as CodeScorer scores them; Upload is the last one, the send.
/// </summary>
internal enum UploadStage
{
    Generic,
    Concrete,
    Metal,
    Wood,
    Masonry,
    PrecastConcrete,
    Aluminum,
    Glass,
    Polymer,
    Upload = Polymer
}
