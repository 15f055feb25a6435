/*
 * Sends blocking HTTP GET requests to the GAME_SERVER base address, or a fixed default when that
 * variable is unset. The relative path is appended directly to that base. GetDataFrom returns the
 * response body, or null on any exception. SendDataTo discards the response and swallows errors.
 * Whichever runs first installs the certificate callback once, through the shared done flag.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;


public static class Internet {

	public static string ip = "192.168.1.173:8080";
	static bool done= false;
	public static string GetDataFrom(string url){


		try { string MySite = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "https://game-server.example/";
			url = MySite + url;

			string info =string.Empty;
			// ServicePointManager's callback is process-wide, so it only needs to be set on the
			// first call.
			if(!done){
				ServicePointManager.ServerCertificateValidationCallback = 
					new RemoteCertificateValidationCallback (MyRemoteCertificateValidationCallback);
				

				done=true;
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.AutomaticDecompression = DecompressionMethods.GZip;

			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			using (Stream stream = response.GetResponseStream())
			using (StreamReader reader = new StreamReader(stream))
			{
				info = reader.ReadToEnd();
			}



			return info;

		}
		catch(Exception e){
			
			// Callers get null here, not "Error", so a string comparison with "Error" does not
			// catch a failed request.
			return null;
		}
	}

	public static void SendDataTo(string url){
		try { string MySite = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "https://game-server.example/";
			url = MySite + url;

			if(!done){
				

				ServicePointManager.ServerCertificateValidationCallback = 
					new RemoteCertificateValidationCallback (MyRemoteCertificateValidationCallback);
				

				done=true;
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			WebResponse response = request.GetResponse();
			response.Close();

		}
		catch(Exception e){
		}
	}

	public static bool MyRemoteCertificateValidationCallback(System.Object sender,
		X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
		// Starts out true when the only reported error is a chain error; a name mismatch or
		// missing certificate makes it false.
		bool isOk = (sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateChainErrors) == SslPolicyErrors.None;
		if (sslPolicyErrors != SslPolicyErrors.None) {

			// For each chain status other than RevocationStatusUnknown, the chain is rebuilt with
			// online revocation checking of the whole chain. The first failed build sets the
			// result to false.
			for (int i=0; i<chain.ChainStatus.Length; i++) {

				if (chain.ChainStatus [i].Status == X509ChainStatusFlags.RevocationStatusUnknown) {
					continue;
				}

				chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
				chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
				chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan (0, 1, 0);
				chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;

				bool chainIsValid = chain.Build ((X509Certificate2)certificate);

				if (!chainIsValid) {
					isOk = false;
					break;
				}
			}
		}

		return isOk;
	}

}
