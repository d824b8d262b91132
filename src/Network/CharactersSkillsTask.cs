/*
 * Raises a character's skill through PUT /characters/{0}/skills/{1}, with both path values taken
 * from the constructor args. The body carries the target level and a resource code from Param. The
 * response's user replaces the stored user, and its character replaces the local entry with the
 * same id.
 */
using UnityEngine;
using Minerel.Model;
using Minerel.Manager;

namespace Minerel.Network
{
    public class CharactersSkillsTask : ApiTask
    {
        public class RequestParameter
        {
            public int levelTo;
            public int resource;
        }

        public RequestParameter Param { get; private set; }

        public const int POINT = 0;
        public const int STAR = 1;

        public CharactersSkillsTask(params string[] args)
            : base(args)
        {
            Param = new RequestParameter();
        }

        public override string Path { get { return "/characters/{0}/skills/{1}"; } }
        public override RequestMethod Method { get { return RequestMethod.Put; } }

        protected override void PrepareRequest()
        {
            // Both values are sent exactly as the caller set them, with no range check here.
            AddRequestBody("levelTo", Param.levelTo);
            AddRequestBody("resource", Param.resource);
        }

        private class SkillsTaskResponse
        {
            public User user;
            public Model.Character character;
        }

        public override bool Parse()
        {
            return Parse<SkillsTaskResponse>();
        }

        public override void UpdateModel()
        {
            Player.User.Get.user = GetDeserialized<SkillsTaskResponse>().user;
            var character = GetDeserialized<SkillsTaskResponse>().character;
            // If no local character has this id, idx is -1 and the list is left unchanged. The
            // returned character is not appended in that case.
            var idx = Player.Character.Get.characters.FindIndex(a => a.id == character.id);
            if(idx != -1)
                Player.Character.Get.characters[idx] = character;
        }
    }
}
