/*
 * Tests of the form upload endpoints /api/Pic and /api/Picture. Each test posts a multipart form
 * with the fields as JSON in "data" plus one small image, then searches ProgramFixture.Output's
 * captured lines for the POST to /data that carries the image as base64.
 */
using System;
using System.Net.Http;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using SyriBex.Request;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("program")]
    public class PictureTests
    {
        private static readonly HttpClient m_client = new HttpClient();
        /// <summary>
        /// These bytes only need to reappear in base64 in the forwarded call; nothing reads them as
        /// an image.
        /// </summary>
        private static readonly byte[] m_image = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };

        /// <summary>
        /// Posts a form upload as the app does: the fields in "data", one image file.
        /// </summary>
        private static JObject PostForm(string path, string data)
        {
            using var form = new MultipartFormDataContent { { new StringContent(data), "data" }, { new ByteArrayContent(m_image), "file", "a.png" } };
            using var response = m_client.PostAsync(ProgramFixture.Url + path, form).Result;
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void PicSendsEachFileToPicUpload()
        {
            JObject answer = PostForm("/api/Pic", "{\"PLANID\":\"7\",\"DWID\":\"8\"}");
            Assert.Equal("调用成功", (string)answer["retMsg"]);
            // Pic must send the image as imgData, followed by the form's PLANID.
            Assert.Contains(ProgramFixture.Output, line => line.StartsWith("POST /data?") && line.Contains("\"imgData\":\"" + Convert.ToBase64String(m_image) + "\",\"PLANID\":\"7\""));
        }

        [Fact]
        public void PictureSendsEachFileToTheCompanysUploadOp()
        {
            // AuthId gives an m_AuthId for company C001, whose upload op the platform knows.
            string authId = ProgramFixture.AuthId("C001");
            JObject answer = PostForm("/api/Picture", "{\"m_AuthId\":\"" + authId + "\",\"token\":\"T1\",\"INX\":\"1\",\"productCode\":\"P1\",\"Type\":\"2\"}");
            Assert.Equal("调用成功", (string)answer["retMsg"]);
            // Picture must send the image in a one-item file array, followed by productCode.
            Assert.Contains(ProgramFixture.Output, line => line.StartsWith("POST /data?") && line.Contains("\"file\":[\"" + Convert.ToBase64String(m_image) + "\"],\"productCode\":\"P1\""));
            // C003's upload op is unknown to the platform: the gateway refuses the upload.
            authId = ProgramFixture.AuthId("C003");
            answer = PostForm("/api/Picture", "{\"m_AuthId\":\"" + authId + "\",\"token\":\"T1\",\"INX\":\"1\",\"productCode\":\"P2\",\"Type\":\"2\"}");
            Assert.Equal("调用失败", (string)answer["retMsg"]);
        }
    }
}
