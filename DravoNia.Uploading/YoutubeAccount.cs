/*
 * Holds what a successful YouTube login yields: YoutubeLoginTask fills it with the client-login
 * token and the profile's first and last name, and YoutubeUploadStream.Open later sends the token
 * in each upload's Authorization header.
 */
namespace DravoNia.Uploading {
    public class YoutubeAccount {
    
        private readonly string _authToken;
    
        private readonly string _firstName;
    
        private readonly string _lastName;
    
        public YoutubeAccount(string authToken, string firstName, string lastName) {
            _authToken = authToken;
            _firstName = firstName;
            _lastName = lastName;
        }
    
        public string AuthToken {
            get {
                return _authToken;
            }
        }

        public string FirstName {
            get {
                return _firstName;
            }
        }

        public string LastName {
            get {
                return _lastName;
            }
        }

    }

}
