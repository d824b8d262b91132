/*
 * Reports tutorial progress with a PATCH to /tutorial. Callers fill Param before the request is
 * prepared, and PrepareRequest puts only progress into the body. Parse returns true without
 * reading the reply, so nothing is stored.
 */
using Minerel.Manager;

namespace Minerel.Network
{
    public class UpdateTutorialTask : ApiTask
    {
        public UpdateTutorialTask()
            : base()
        {
            // Created up front so callers can set its fields, while the private setter keeps the
            // instance from being replaced.
            Param = new RequestParameter();
        }

        public RequestParameter Param { get; private set; }

        public override string Path
        {
            get { return "/tutorial"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Patch; }
        }

        protected override void PrepareRequest()
        {
            AddRequestBody("progress", Param.progress);
        }

        public override bool Parse()
        {
            return true;
        }

        public class RequestParameter
        {
            public int progress;
            public bool finished;
        }
    }
}
