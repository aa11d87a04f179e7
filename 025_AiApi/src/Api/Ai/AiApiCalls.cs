/*
 * Relative endpoint paths for the Ai API, in the csRequestPath form that the REST manager's
 * request methods append to RestUrl. Two image edit versions exist side by side.
 */
using System;

namespace AiApi.Api.Ai
{
    class AiApiCalls
    {
        public const String AI_VERSION_GET = "Ai/Version";
        public const String AI_LOGIN_POST = "Ai/Login";

        public const String AI_LICENSE_GET = "Ai/License";
        public const String AI_IMAGE_EDIT_POST = "Ai/Image/Edit";
        public const String AI_IMAGE_EDIT_POST_V2 = "Ai/Image/EditV2";
        public const String AI_TRANSLATE_TEXT_POST = "Ai/Translate/Text";

        public const String AI_CHAT_SEND_MESSAGE_POST = "Ai/Chat/SendMessage";
    }
}
