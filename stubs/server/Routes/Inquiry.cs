// Stand-in for the game server's inquiry (contact form) API (part of the server stand-in): the inquiries sent are kept in memory.
using System.Text.Json.Nodes;
using static GameServerStandIn.PlayerState;

namespace GameServerStandIn
{
    internal static class InquiryRoutes
    {
        [Routes]
        private static void Register()
        {
            GameServer.Route("inquiry/send", Send);
        }

        /// <summary>Keeps the inquiry in the seed's inquiries; one without an email or content is an
        /// error answer.</summary>
        private static JsonNode Send(Request rq)
        {
            if (rq.Str("email").Length == 0 || rq.Str("content").Length == 0)
                throw new ApiError(ErrorCode.NotAllowed, "An inquiry needs an email and its content.");
            JsonObject inquiry = (JsonObject)rq.Fields.DeepClone();
            inquiry["id"] = S.NextId("inquiries");
            inquiry["created"] = Now();
            S.List("inquiries").Add(inquiry);
            return Reply.Empty();
        }
    }
}
