#!/usr/bin/env bash
# Stand-in for the certificate authority: a test CA made with openssl, for the signing tool's
# certificate check and signing.
#
#   make_ca.sh make DIR OCSP_PORT CRL_URL
#       makes in DIR a root CA (root.crt, root.cer), and signed by it: signer (nonRepudiation and
#       digitalSignature), revoked (the same, then revoked) and nosign (keyEncipherment only), each
#       with its key and NAME.pfx (password "test", in the form Mono reads). Their CRL distribution
#       point is CRL_URL, served by stubs/update_server.py through the proxy (root.crl is written to
#       DIR), their OCSP address http://127.0.0.1:OCSP_PORT.
#   make_ca.sh trust DIR
#       installs the root into Mono's trust store of the current user.
#   make_ca.sh install DIR NAME
#       puts certificate NAME with its private key into the current user's My store.
#   make_ca.sh ocsp DIR OCSP_PORT
#       serves as the OCSP responder at port OCSP_PORT, reached as 127.0.0.1 (runs until stopped).
set -euo pipefail
cmd=${1:?usage: make_ca.sh make|trust|install|ocsp DIR ...}
dir=${2:?DIR}
PASS=test

# Writes a 2048-bit key whose private numbers are each as long as Mono pads them (d 256 bytes, the
# others 128). Mono hands a store certificate's key to its TLS library with the numbers so padded,
# and that library refuses a number that the padding made longer than its shortest form; the
# certificate would then load from the store without its key (about one key in fifteen).
newkey() {
  until openssl genrsa -traditional -out "$1" 2048 2>/dev/null &&
    openssl asn1parse -in "$1" | awk '/INTEGER/ { n++; sub(/.* l= */, ""); l = $1 + 0
      if ((n == 4 && l < 256) || (n > 4 && l < 128)) short = 1 } END { exit short }'; do :; done
}

case "$cmd" in
make)
  port=${3:?OCSP_PORT}; crl=${4:?CRL_URL}
  mkdir -p "$dir" && cd "$dir"
  rm -f index.txt* serial* crlnumber*
  touch index.txt; echo 1000 > serial; echo 1000 > crlnumber
  cat > ca.cnf <<CNF
[ca]
default_ca = test_ca
[test_ca]
dir = .
database = index.txt
serial = serial
crlnumber = crlnumber
new_certs_dir = .
certificate = root.crt
private_key = root.key
default_md = sha256
default_days = 825
default_crl_days = 30
policy = any
unique_subject = no
copy_extensions = none
[any]
commonName = supplied
organizationName = optional
emailAddress = optional
[req]
distinguished_name = dn
[dn]
[root_ext]
basicConstraints = critical, CA:true
keyUsage = critical, keyCertSign, cRLSign
subjectKeyIdentifier = hash
[sign_ext]
basicConstraints = CA:false
keyUsage = critical, nonRepudiation, digitalSignature
crlDistributionPoints = URI:$crl
authorityInfoAccess = OCSP;URI:http://127.0.0.1:$port
[nosign_ext]
basicConstraints = CA:false
keyUsage = critical, keyEncipherment
crlDistributionPoints = URI:$crl
authorityInfoAccess = OCSP;URI:http://127.0.0.1:$port
CNF
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -config ca.cnf -extensions root_ext \
    -subj "/CN=VELTARA Test Root CA/O=VELTARA Test" -keyout root.key -out root.crt 2>/dev/null
  openssl x509 -in root.crt -outform der -out root.cer
  for name in signer revoked nosign; do
    ext=sign_ext; [ "$name" = nosign ] && ext=nosign_ext
    newkey $name.key
    openssl req -new -key $name.key -config ca.cnf \
      -subj "/CN=Test $name/O=VELTARA Test Org/emailAddress=$name@veltara.example" -out $name.csr 2>/dev/null
    openssl ca -batch -config ca.cnf -extensions $ext -in $name.csr -out $name.crt 2>/dev/null
    openssl pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -passout pass:$PASS \
      -inkey $name.key -in $name.crt -out $name.pfx
  done
  openssl ca -batch -config ca.cnf -revoke revoked.crt 2>/dev/null
  openssl ca -batch -config ca.cnf -gencrl -out root.crl.pem 2>/dev/null
  openssl crl -in root.crl.pem -outform der -out root.crl
  ;;
trust)
  certmgr -add -c Trust "$dir/root.cer" >/dev/null
  ;;
install)
  name=${3:?NAME}
  certmgr -add -c -p $PASS My "$dir/$name.pfx" >/dev/null
  certmgr -importKey -c -p $PASS My "$dir/$name.pfx" >/dev/null
  ;;
ocsp)
  port=${3:?OCSP_PORT}
  cd "$dir"
  exec openssl ocsp -index index.txt -port "$port" -CA root.crt -rsigner root.crt -rkey root.key -ignore_err -multi 2
  ;;
*)
  echo "usage: make_ca.sh make|trust|install|ocsp DIR ..." >&2; exit 2
  ;;
esac
