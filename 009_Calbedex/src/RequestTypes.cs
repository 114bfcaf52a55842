using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Comments.Models;

internal sealed class RequestTypes
{
    /// <summary>
    /// Holds a single pending request; a second Post before Execute runs replaces the first
    /// request.
    /// </summary>
    public abstract class ExternalRequestHandler<T> : IExternalEventHandler
    {
        private object syncRoot;
        private T pendingRequest;
        private ExternalEvent externalEvent;

        public abstract void HandleRequest(UIApplication application, T request);

        /// <summary>
        /// ExternalEvent.Create must run in a valid Revit API context, so handlers should be
        /// constructed there.
        /// </summary>
        public ExternalRequestHandler()
        {
            externalEvent = ExternalEvent.Create(this);
            syncRoot = new object();
        }

        /// <summary>
        /// The request is taken and cleared under the lock, then handled outside it, so Post is not
        /// blocked while HandleRequest runs.
        /// </summary>
        public void Execute(UIApplication application)
        {
            T request;
            lock (syncRoot)
            {
                request = pendingRequest;
                pendingRequest = default;
            }

            // HandleRequest can receive the default value of T if the event fires with nothing pending.
            HandleRequest(application, request);
        }

        public string GetName()
        {
            return GetType().Name;
        }

        /// <summary>
        /// The request is stored before Raise so the handler finds it when Revit calls Execute.
        /// </summary>
        public ExternalEventRequest Post(T request)
        {
            lock (syncRoot)
            {
                pendingRequest = request;
            }

            return externalEvent.Raise();
        }
    }

    public sealed class BoxCommentLocation
    {
        public readonly Guid Id = Guid.NewGuid();
        public PostLocationImage Image;
        public string Text;
        public Measurement Viewpoint;
        public List<BoxCommentLocationModelClippingPlane> ClippingPlanes = new List<BoxCommentLocationModelClippingPlane>();
        public List<BoxCommentLocationModelComponent> Components = new List<BoxCommentLocationModelComponent>();
        public List<BoxCommentLocationModelColoring> Colorings = new List<BoxCommentLocationModelColoring>();
        public List<BoxCommentLocationModelComponent> HiddenComponents = new List<BoxCommentLocationModelComponent>();
        public bool IsVisible;
        /// <summary>
        /// Both bounds start at zero rather than null.
        /// </summary>
        public long? MinimumValue = 0L;
        public long? MaximumValue = 0L;

        /// <summary>
        /// The location as the comments page takes it. The viewpoint holds eye, direction and up
        /// (first, second, third value); a perspective one (ToleranceSetting) its field of view, an
        /// orthographic one (ScaledMeasure) its view-to-world scale; both the aspect ratio.
        /// </summary>
        public BoxCommentLocationModel ToModel()
        {
            BoxCommentLocationModel model = new BoxCommentLocationModel
            {
                Guid = Id.ToString(),
                Snapshot = Image,
                ClippingPlanes = ClippingPlanes,
                SelectedElements = Components,
                ColorMappings = Colorings,
                PeelingElements = HiddenComponents,
                ElementsDefaultHidden = IsVisible
            };
            if (Viewpoint != null)
            {
                model.ViewPoint = Viewpoint.GetFirstValue();
                model.Direction = Viewpoint.GetSecondValue();
                model.UpVector = Viewpoint.GetThirdValue();
                model.AspectRatio = Viewpoint.tolerance;
                model.CameraProjectionType = Viewpoint is ToleranceSetting ? CameraProjection.Perspective : CameraProjection.Orthographic;
                model.FieldOfView = (Viewpoint as ToleranceSetting)?.Tolerance ?? 0;
                model.ViewToWorldScale = (Viewpoint as ScaledMeasure)?.Factor;
            }
            return model;
        }
    }
}
