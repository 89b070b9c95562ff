Schilderwald der Verkehrsregeln
Aufgabendatei
"Schilderwald der Verkehrsregeln"
"Szene"
"Frage"
"AT CH"
"FR IT"
"Ende"
Stufe 1
b111,0,3,3,3,traf_DE.txt,schwld.lst,3
*
Stufe 2
b110,0,3,3,3,traf_UK.txt,schwld.lst,3
*
