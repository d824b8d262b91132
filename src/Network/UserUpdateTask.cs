/*
 * Changes the user's name, school and localId with a PATCH to /user and stores the returned
 * PlayerUser in Player.User. RequestParameter checks the suffix and local index against shared
 * lists, builds the request body, and can copy the same values onto an existing User or a new one.
 */
using System.Collections.Generic;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Network
{
    public class UserUpdateTask : ApiTask
    {
        /// <summary>
        /// Set by the constructor and read in PrepareRequest, so a null param fails there when
        /// ToParam is called.
        /// </summary>
        private RequestParameter Param;

        public UserUpdateTask(RequestParameter param)
            : base()
        {
            Param = param;
        }

        public override string Path
        {
            get { return "/user"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Patch; }
        }

        protected override void PrepareRequest()
        {
            // The body nests the four fields under one key, shaped as user: {userName, schoolName,
            // schoolSuffix, localId}.
            AddRequestBody("user", Param.ToParam());
        }

        public override bool Parse()
        {
            return Parse<PlayerUser>();
        }

        public override void UpdateModel()
        {
            Player.User.Set(GetDeserialized<PlayerUser>());
        }

        public class RequestParameter
        {
            private string userName;
            private string schoolName;
            private int schoolSuffix;
            private int localId;

            /// <summary>
            /// Starts from the user's current suffix and localId and overrides each only with valid
            /// input. The suffix must index SharedConstants.I.schoolSuffixes: with 3 entries, 2 is
            /// taken, while 3 or -1 keeps the old suffix. The local index is checked the same way
            /// by SetLocalIndex.
            /// </summary>
            public RequestParameter(User user, string un, string sn, int suffix, int localIndex)
            {
                userName = un;
                schoolName = sn;
                schoolSuffix = user.schoolSuffix;
                localId = user.localId;

                if (0 <= suffix && suffix < SharedConstants.I.schoolSuffixes.Count)
                {
                    schoolSuffix = suffix;
                }
                SetLocalIndex(localIndex);
            }

            /// <summary>
            /// The suffix is taken unchecked here. With no user to fall back on, localId stays 0
            /// when localIndex is out of range.
            /// </summary>
            public RequestParameter(string un, string sn, int suffix, int localIndex)
            {
                userName = un;
                schoolName = sn;
                schoolSuffix = suffix;
                SetLocalIndex(localIndex);
            }

            /// <summary>
            /// Key names must stay as written, since this dictionary becomes the request body under
            /// "user".
            /// </summary>
            public Dictionary<string, object> ToParam()
            {
                return new Dictionary<string, object>()
                {
                    {"userName", userName},
                    {"schoolName", schoolName},
                    {"schoolSuffix", schoolSuffix},
                    {"localId", localId},
                };
            }

            /// <summary>
            /// Writes into and returns the same User instance, so the caller's object ends up
            /// holding the values that were sent.
            /// </summary>
            public User UpdateUser(User user)
            {
                user.fullName = userName;
                user.schoolName = schoolName;
                user.schoolSuffix = schoolSuffix;
                user.localId = localId;
                return user;
            }

            /// <summary>
            /// Builds a fresh User holding only these four values; its other fields keep their
            /// defaults.
            /// </summary>
            public User CreateUser()
            {
                var user = new User();
                user.fullName = userName;
                user.schoolName = schoolName;
                user.schoolSuffix = schoolSuffix;
                user.localId = localId;
                return user;
            }

            /// <summary>
            /// Turns a position in Master.Local.ObjectList into that entry's id, so index 0 picks
            /// the first entry's id. A negative or too-large index returns early and leaves localId
            /// unchanged.
            /// </summary>
            private void SetLocalIndex(int index)
            {
                if (index < 0)
                {
                    return;
                }

                var locals = Minerel.Manager.Master.Local.ObjectList;

                if (index >= locals.Count)
                {
                    return;
                }

                localId = locals[index].id;
            }
        }
    }
}
