internal interface IUserSessionProvider
{
    RenderOptions GetRenderOptions();
}
