#!/bin/bash
# Each action run as a user does, with PostgreSQL and FTP on 127.0.0.1.
cd "$(dirname "$0")/.." && rm -rf bin/logs bin/nowy
dotnet build src/AktualizatorStronaKlienta -c Release -o bin -v q || exit 1
service postgresql start >/dev/null
db() { runuser -u postgres -- psql -qtAc "${1:-SELECT v FROM w}"; }
db "ALTER USER postgres PASSWORD 'tajne'; DROP TABLE IF EXISTS w; CREATE TABLE w AS SELECT 1 v" || exit 1
T=$(mktemp -d)
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -u jan -P haslo -d $T &>/dev/null &
trap "kill $!; rm -rf $T" EXIT
mkdir $T/app $T/pak $T/akt
echo stara >$T/app/a; echo nowa >$T/pak/a; touch $T/app/b $T/akt/nowy
echo "UPDATE w SET v = 2" >$T/pak/1.sql
echo "{Katalog:'$T/app',Pakiet:'$T/pak',PakietAktualizatora:'$T/akt'}" >$T/7.json
szyfruj() { csharp -r:bin/AktualizatorStronaKlienta.exe -e "print(KryptografiaNS.Kryptografia.SzyfrujDeszyfruj(\"$1\", true));"; }
U=$(szyfruj jan); P=$(szyfruj haslo); ZLE=$(szyfruj zle)
run() { mono bin/AktualizatorStronaKlienta.exe -a $1 -k 7 -c "Host=127.0.0.1;Username=postgres" -h tajne -u $U -f 127.0.0.1:2121 -p ${2:-$P} &>/dev/null; }
pass=0; fail=0
check() { if eval "$2"; then ((pass++)); else ((fail++)); echo "FAIL: $1"; fi; }
job() { run $1; check $1 "$2"; }
job przygotowanie 'grep -q nowa $T/app.nowa/a'
job dokonczprzygotowanie 'grep -q stara $T/app.kopia/a'
job symulacja 'grep -q nowa $T/app.symulacja/a && [ -f $T/app.symulacja/b ]'
V=$(db)
job dokonczsymulacja '[ ! -e $T/app.symulacja ]'
job aktualizuj 'grep -q nowa $T/app/a'
V+=$(db)
job dokoncz '[ ! -e $T/app.nowa -a ! -e $T/app.kopia ]'
job aktualizacjaaktualizatora '[ -f bin/nowy ]'
job kasujlogi '[ -z "$(ls bin/logs)" ]'
run przygotowanie $ZLE; KOD=$?
check "-h, -p, -c hidden in log" 'grep -q Atrybuty bin/logs/* && ! grep -qe tajne -e $ZLE -e Username bin/logs/*'
check "symulacja rolls back, aktualizuj commits" '[ $V = 12 ]'
check "wrong FTP password" '[ $KOD != 0 -a ! -e $T/app.nowa ]'
echo "$pass passed, $fail failed"
[ $fail = 0 ]
