/*
 * Reads the tutorial state with GET /tutorial. The response wraps a Tutorial holding progress, a
 * finished flag and a gacha character id. UpdateModel keeps the whole response privately, and
 * GetResult hands out the inner Tutorial.
 */
using System;using UnityEngine;

namespace Minerel.Network
{
    public class GetTutorialProgressTask : ApiTask
    {
        public GetTutorialProgressTask() : base() { }
        public override string Path { get { return "/tutorial"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        class ApiResponse
        {
            public Tutorial tutorial = new Tutorial();
        }

        public class Tutorial
        {
            public int progress;
            public bool finished;
            public int tutorialGachaCharacterId;
        }

        public override bool Parse()
        {
            return Parse<ApiResponse>();
        }

        public Tutorial GetResult()
        {
            // result is null until UpdateModel has stored the response, so this must be called
            // after it.
            return result.tutorial;
        }

        ApiResponse result;

        public override void UpdateModel()
        {
            result = GetDeserialized<ApiResponse>();
        }
    }
}
