using System;
using System.Net;
using System.Text;
using System.IO;

namespace ValdaBex
{
	class WebServiceWrapper
	{
		public string SendData(string postData)
		{
			HttpWebResponse response = null;
			try
			{
				System.TimeSpan elapsedTime = System.DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
				double dt1 = elapsedTime.TotalSeconds;

				Logger.Log("POST", "Post URL:" + Properties.Resources.WebServiceUrlStart);
				Logger.Log("POST", "Post Data length:" + (postData == null ? 0 : postData.Length));

				HttpWebRequest httpReq = (HttpWebRequest)WebRequest.CreateDefault(new Uri(Properties.Resources.WebServiceUrlStart));

				httpReq.Method = "POST";
				System.Text.Encoding enc = System.Text.Encoding.UTF8;
				httpReq.ContentType = "application/x-www-form-urlencoded";
				byte[] bytes = enc.GetBytes(postData);

				httpReq.ContentLength = bytes.Length;
				Stream requestStream = httpReq.GetRequestStream();
				requestStream.Write(bytes, 0, bytes.Length);
				requestStream.Close();

				response = (HttpWebResponse)httpReq.GetResponse();
				var reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);

				string result = reader.ReadToEnd();
				elapsedTime = System.DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
				double dt2 = elapsedTime.TotalSeconds;
				double elapsedDouble = dt2 - dt1;

				Logger.Log("POST", "Post Response:" + result + "\nPosting elapsed time:" + elapsedDouble);

				return result;
			}
			catch(Exception exc)
			{
				Logger.Log("ERROR", "Post Exception:" + exc.Message);
			}
			finally
			{
				if (response != null)
				{
					response.Close();
					response = null;
				}
			}
			return "";
		}
	}
}
